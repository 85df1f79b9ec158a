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
    public class ExcelUploadProductBonds : IInterfaceFile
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
        public ExcelUploadProductBonds(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            importInfo = a_importInfo;
            
        }

        /// <summary>
        /// Reads the first worksheet with its first row taken as column headers.
        /// </summary>
        public DataTable processExcel(string processFile) {
            SpreadsheetReader excelFile = new SpreadsheetReader() {
                Path = processFile,
                HasHeader = true
            };

            return excelFile.readExcelFile();

        } // processExcel

        /// <summary>
        /// Always returns 0 without reading the file.
        /// </summary>
        public int process() {
            return 0;
        } // process

        public ParameterRow getParamRow() { return this.importInfo; }
    }
}
