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
    public class ExcelUploadCACCChannelInfo : IInterfaceFile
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
        /// Stores the file path and import parameters; the system date argument is ignored.
        /// </summary>
        public ExcelUploadCACCChannelInfo(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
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

        public int process() {
            FileManager fm_data = new FileManager();
            // A quick row count lets an empty file return 0 before the spreadsheet is read.
            fm_data.openFile(this.processFile);
            if(fm_data.numRows <= 0) {
                return 0;
            }
            Boolean errFlag = false;

            DataTable dt1 = processExcel(this.processFile);
            if (dt1 != null) {
                DBProcess dataProcess = new DBProcess();
                for (int i = 0; i < dt1.Rows.Count; i++) { // rows copied
                    CaccChannelInfoRow row = new CaccChannelInfoRow();
                    // Each row is mapped into a CaccChannelInfoRow, but nothing in this loop saves
                    // it or sets errFlag.
                    row.fromRow(dt1.Rows[i]);


                } // for
                // errFlag stays false, so the commit runs whenever the table is not null.
                if (!errFlag) {
                    dataProcess.commitTransaction();
                }

            }
            return 0;
        } // process

        public ParameterRow getParamRow() { return this.importInfo; }
    }
}
