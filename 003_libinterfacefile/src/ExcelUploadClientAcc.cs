using lib.data;
using lib.process;
using System;
using System.Data;
using System.IO;
using lib.common;
using GemBox.Spreadsheet;

namespace lib.interfaceFile
{
    public class ExcelUploadClientAcc : IInterfaceFile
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
        public ExcelUploadClientAcc(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            importInfo = a_importInfo;
            
        }

        /// <summary>
        /// Returns an empty table named "Client" without opening the file.
        /// </summary>
        public DataTable processExcel(string processFile) {
            
            DataTable dt = new DataTable("Client");

            return dt;

        } // processExcel

        /// <summary>
        /// process and the handlers below each return 0 without any work.
        /// </summary>
        public int process() {
            return 0;
        } // process

        public int processMelbetraBosExcel() {
            return 0;
        } // processMelbetraBosExcel

        public int processMelbetraGardenorExcel() {
            return 0;
        } // processMelbetraGardenorExcel

        public int processGartevoBosSMS(ParameterRow a_importInfo) {
            return 0;
        } // processGartevoBosSMS

        /// <summary>
        /// Always returns an empty string whatever phoneType is passed.
        /// </summary>
        protected string getContactDescription(string phoneType) {
            return "";
        }

        public ParameterRow getParamRow() { return this.importInfo; }
    }
}
