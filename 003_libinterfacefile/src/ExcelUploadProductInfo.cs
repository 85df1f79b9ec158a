using lib.data;
using lib.process;
using System;
using System.Data;
using System.IO;
using GemBox.Spreadsheet;
using lib.common;

namespace lib.interfaceFile
{
    public class ExcelUploadProductInfo : IInterfaceFile
    {
        string processFile;
        /// <summary>
        /// Import File Information
        /// </summary>
        ParameterRow importInfo;
        
        DateTime l_date;
        FileInfo _fileInfo;
        public FileInfo fileInfo { get => _fileInfo; set => _fileInfo = value; }

        public ExcelUploadProductInfo(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            importInfo = a_importInfo;
            
        }

        public DataTable processExcel(string processFile) {
            // The "Distribution" default is always overwritten by the sheet_name parameter on the
            // next line.
            string sheetName = "Distribution";

            // The sheet name comes from the import parameters, so each import setting can point at
            // a different worksheet.
            sheetName = importInfo.get("sheet_name");

            SpreadsheetReader excelFile = new SpreadsheetReader() {
                Path = processFile,
                HasHeader = true,
                sheetName = sheetName
            };
            
            return excelFile.readExcelFile();

        } // processExcel

        /// <summary>
        /// These three handlers each return 0 and are not called from process.
        /// </summary>
        private int processMelbetraBosExcel() {
            return 0;
        } // processMelbetraBosExcel

        private int processMelbetraGardenorExcel() {
            return 0;
        } // processMelbetraGardenorExcel

        private int processQuasatixBOSExcel() {
            return 0;
        } // processQuasatixBOSExcel

        public int process() {
            // An empty file returns 0 before the spreadsheet is read.
            FileManager fm_data = new FileManager();
            fm_data.openFile(this.processFile);
            if(fm_data.numRows <= 0) {
                return 0;
            }

            DataTable dt1 = processExcel(this.processFile);
            if (dt1 != null) {
                for (int i = 0; i < dt1.Rows.Count; i++) { // rows copied
                    // Rows are mapped into TradingGroupRow objects that are not saved, and no
                    // transaction is opened or committed here.
                    TradingGroupRow r = new TradingGroupRow();
                    r.fromRow(dt1.Rows[i]);


                }

            }
            return 0;
        } // process

        public ParameterRow getParamRow() { return this.importInfo; }
    }
}
