using lib.data;
using lib.process;
using System;
using System.Data;
using System.IO;
using lib.common;
using GemBox.Spreadsheet;

namespace lib.interfaceFile
{
    public class ExcelUploadCCY : IInterfaceFile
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
        public ExcelUploadCCY(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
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

        /// <summary>
        /// The sheet is parsed and the table is then dropped; 0 is always returned.
        /// </summary>
        public int process() {
            DataTable dt1 = processExcel(this.processFile);
            return 0;
        } // process

        public ParameterRow getParamRow() { return this.importInfo; }
    }
}
