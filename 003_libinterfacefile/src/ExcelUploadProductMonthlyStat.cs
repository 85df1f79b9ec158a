using lib.data;
using lib.process;
using System;
using System.Data;
using System.IO;
using lib.common;
using GemBox.Spreadsheet;

namespace lib.interfaceFile
{
    public class ExcelUploadProductMonthlyStat : IInterfaceFile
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
        public ExcelUploadProductMonthlyStat(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            importInfo = a_importInfo;
        }

        public DataTable processExcel(string processFile) {
            // Only the sheet named "Portfolio" is read, with its first row taken as headers.
            string sheetName = "Portfolio";

            SpreadsheetReader excelFile = new SpreadsheetReader() {
                Path = processFile,
                HasHeader = true,
                sheetName = sheetName
            };


            return excelFile.readExcelFile();

        } // processExcel

        /// <summary>
        /// Always returns 0; processExcel is not called from here.
        /// </summary>
        public int process() {
            return 0;
        } // process

        public ParameterRow getParamRow() { return this.importInfo; }
    }
}
