/*
 * Uploads a bond product spreadsheet: its first sheet, read with a header row, is bulk-copied
 * unchanged into the table named by the import profile's upload_table_name, with no per-row
 * checks.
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
    public class ExcelUploadProductBonds : IInterfaceFile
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

        public ExcelUploadProductBonds(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            l_date = a_sysdate;
            importInfo = a_importInfo;
            
        }

        /// <summary>
        /// The parameter shadows the field of the same name; process passes that field in.
        /// </summary>
        public DataTable processExcel(string processFile) {
            SpreadsheetReader excelFile = new SpreadsheetReader() {
                Path = processFile,
                HasHeader = true
            };

            return excelFile.readExcelFile();

        } // processExcel

        /// <summary>
        /// The sheet's rows go into the profile's upload table; returns the number stored.
        /// </summary>
        public int process() {
            DataTable dt1 = processExcel(this.processFile);
            return dbEngine.bulkCopyData(dt1, importInfo.upload_table_name);
        } // process

        public ParameterRow getParamRow() { return this.importInfo; }
    }
}
