/*
 * Uploads a cash position spreadsheet into the table named by the import profile's
 * upload_table_name. Two readers share the same SpreadsheetReader setup and differ only in the
 * sheet they open. process picks one by the profile's custodian_code and hands the resulting table
 * unchanged to the engine's bulk copy.
 */
using lib.data;
using lib.process;
using System;
using System.Data;
using System.IO;

using lib.common;
using lib.service;
using GemBox.Spreadsheet;
using System.Windows.Forms;

namespace lib.interfaceFile
{
    public class ExcelUploadCashPosition : IInterfaceFile
    {
        /// <summary>
        /// The database engine is looked up from the server service registry once per instance,
        /// when the object is created.
        /// </summary>
        IDBEngine dbEngine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
        string processFile;
        /// <summary>
        /// Import File Information
        /// </summary>
        ParameterRow importInfo;
        
        DateTime l_date;
        FileInfo _fileInfo;
        public FileInfo fileInfo { get => _fileInfo; set => _fileInfo = value; }

        public ExcelUploadCashPosition(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            l_date = a_sysdate;
            importInfo = a_importInfo;
            
        }

        public DataTable processExcel(string processFile) {
            SpreadsheetReader excelFile = new SpreadsheetReader() {
                Path = processFile,
                HasHeader = true
            };

            return excelFile.readExcelFile();

        } // processExcel

        /// <summary>
        /// Setting sheetName makes the reader open that sheet by its exact name instead of the
        /// first sheet.
        /// </summary>
        public DataTable processVicGardenorExcel(string processFile) {
            string sheetName = "Ast-Level (Weight by Ast)";

            SpreadsheetReader excelFile = new SpreadsheetReader() {
                Path = processFile,
                HasHeader = true,
                sheetName = sheetName
            };

            return excelFile.readExcelFile();

        }

        /// <summary>
        /// The VIC custodian's workbook is read from its named sheet, any other from its first sheet;
        /// the rows go into the profile's upload table. Returns the number stored.
        /// </summary>
        public int process() {
            // The custodian test is an exact, case-sensitive string match against
            // GeneralMapping.VIC_CODE.
            DataTable dt1 = importInfo.get("custodian_code") == GeneralMapping.VIC_CODE
                ? processVicGardenorExcel(this.processFile) : processExcel(this.processFile);
            return dbEngine.bulkCopyData(dt1, importInfo.upload_table_name);
        } // process

        public ParameterRow getParamRow() { return this.importInfo; }
    }
}
