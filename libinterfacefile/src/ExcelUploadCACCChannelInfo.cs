/*
 * Loads CACC channel information from a spreadsheet. The first sheet is read with its first row as
 * column names, and every row is turned into a CaccChannelInfoRow and inserted into that row
 * type's table through a single DBProcess. One commit at the end covers all the rows. process
 * returns the count that commit reports, or 0 when the file has no rows.
 */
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

        public ExcelUploadCACCChannelInfo(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            l_date = a_sysdate;
            importInfo = a_importInfo;
            
        }

        /// <summary>
        /// HasHeader makes the first sheet row supply the column names.
        /// </summary>
        public DataTable processExcel(string processFile) {
            SpreadsheetReader excelFile = new SpreadsheetReader() {
                Path = processFile,
                HasHeader = true
            };


            return excelFile.readExcelFile();

        } // processExcel

        public int process() {
            FileManager fm_data = new FileManager();
            fm_data.openFile(this.processFile);
            // An empty file returns 0 before the spreadsheet is read.
            if(fm_data.numRows <= 0) {
                return 0;
            }
            Boolean errFlag = false;
            int count = 0;

            DataTable dt1 = processExcel(this.processFile);
            if (dt1 != null) {
                DBProcess dataProcess = new DBProcess();
                for (int i = 0; i < dt1.Rows.Count; i++) { // rows copied
                    CaccChannelInfoRow row = new CaccChannelInfoRow();
                    row.fromRow(dt1.Rows[i]);
                    dataProcess.insert(row, CaccChannelInfoRow.TABLE_NAME);

                } // for
                if (!errFlag) {
                    // The value returned by this single commit becomes the method's result.
                    count = dataProcess.commitTransaction();
                }

            }
            return count;
        } // process

        public ParameterRow getParamRow() { return this.importInfo; }
    }
}
