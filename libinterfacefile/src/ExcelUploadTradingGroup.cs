/*
 * Loads trading group rows from the first sheet of a spreadsheet, read with a header row. Each
 * sheet row becomes a TradingGroupRow inserted into that row type's own table through one
 * DBProcess. A single commit at the end returns the count that becomes the result.
 */
using lib.data;
using lib.process;
using System;
using System.Data;
using System.IO;
using System.Linq;

using lib.common;
using GemBox.Spreadsheet;

namespace lib.interfaceFile
{
    /// <summary>
    /// TO update TradingGroup Info from spreadsheet provided by the users.
    /// </summary>
    public class ExcelUploadTradingGroup : IInterfaceFile
    {
        string processFile;
        /// <summary>
        /// Import File Information
        /// </summary>
        ParameterRow importInfo;
        
        DateTime l_date;
        FileInfo _fileInfo;
        public FileInfo fileInfo { get => _fileInfo; set => _fileInfo = value; }

        public ExcelUploadTradingGroup(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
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
        /// Data inserted in spreadsheet is inserted into trading_group table
        /// </summary>
        /// <returns></returns>
        public int process() {
            FileManager fm_data = new FileManager();
            fm_data.openFile(this.processFile);
            // A file with no rows returns 0 before the spreadsheet is opened.
            if(fm_data.numRows <= 0) {
                return 0;
            }
        
            Boolean errFlag = false;
            int count = 0;

            DataTable dt1 = processExcel(this.processFile);
            if (dt1 != null) {
                // One DBProcess collects the inserts for all rows, so a single commit below covers
                // them all.
                DBProcess dataProcess = new DBProcess();
                for (int i = 0; i < dt1.Rows.Count; i++) { // rows copied
                    TradingGroupRow row = new TradingGroupRow();
                    row.fromRow(dt1.Rows[i]);
                    // The target is TradingGroupRow.TABLE_NAME, not the import profile's upload
                    // table.
                    dataProcess.insert(row, TradingGroupRow.TABLE_NAME);

                }
                if (!errFlag) {
                    // count stays 0 when dt1 is null.
                    count = dataProcess.commitTransaction();
                }

            }
            return count;
        } // process

        /// <summary>
        /// Returns the import profile that was passed to the constructor.
        /// </summary>
        public ParameterRow getParamRow() { return this.importInfo; }
    }
}
