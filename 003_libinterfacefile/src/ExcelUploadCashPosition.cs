using lib.data;
using lib.process;
using System;
using System.Data;
using System.IO;

using lib.common;
using GemBox.Spreadsheet;
using System.Windows.Forms;

namespace lib.interfaceFile
{
    public class ExcelUploadCashPosition : IInterfaceFile
    {
        string processFile;
        /// <summary>
        /// Import File Information
        /// </summary>
        ParameterRow importInfo;
        
        DateTime l_date;
        FileInfo _fileInfo;
        public FileInfo fileInfo { get => _fileInfo; set => _fileInfo = value; }

        /// <summary>
        /// The system date argument is not stored.
        /// </summary>
        public ExcelUploadCashPosition(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            importInfo = a_importInfo;
            
        }

        public DataTable processExcel(string processFile) {
            SpreadsheetReader excelFile = new SpreadsheetReader() {
                Path = processFile,
                HasHeader = true
            };

            return excelFile.readExcelFile();

        } // processExcel

        public DataTable processVicGardenorExcel(string processFile) {
            // Only this named worksheet is read; a workbook without it cannot use this reader.
            string sheetName = "Ast-Level (Weight by Ast)";

            SpreadsheetReader excelFile = new SpreadsheetReader() {
                Path = processFile,
                HasHeader = true,
                sheetName = sheetName
            };

            return excelFile.readExcelFile();

        }

        /// <summary>
        /// Always returns 0; neither reader is called from here.
        /// </summary>
        public int process() {
            return 0;
        } // process

        public ParameterRow getParamRow() { return this.importInfo; }
    }
}
