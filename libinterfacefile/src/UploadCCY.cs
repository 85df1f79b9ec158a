/*
 * Loads a currency CSV whose header row can sit below other lines. process_csv reads lines until
 * one whose first cell is exactly "CURRENCY CODE" and uses that line's cells as column names. Each
 * later line with a non-empty first cell becomes a row keyed by those names. process then inserts
 * each row as a ParameterRow into the profile's upload table through one DBProcess and returns the
 * single commit's count.
 */
using lib.data;
using lib.process;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

using lib.common;
using System.Windows.Forms;

namespace lib.interfaceFile
{
    public class UploadCCY : IInterfaceFile
    {
        string processFile;
        ParameterRow importInfo;
        DateTime l_date;
        FileInfo _fileInfo;
        public FileInfo fileInfo { get => _fileInfo; set => _fileInfo = value; }

        public UploadCCY(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            importInfo = a_importInfo;
            l_date = a_sysdate;
        }

        public DataTable process_csv(string fileName) {
            DataTable dt = new DataTable();
            int itemCounter = 0;
            int headerLineIndex = 0;
            List<string> lstHeader = new List<string>();

            //Read File input
            FileManager csvFile = new FileManager();
            csvFile.open(fileName, false);

            // The first line is read before the loop, so the search tests it too.
            string[] item = csvFile.readLine();

            // find column header and data begin line row 
            while (csvFile.eof == false) {
                // The search stops at end of file; if no header was found by then, the last line
                // read is used as the header below.
                if ("CURRENCY CODE" == item[0]) {
                    // headerLineIndex keeps the zero-based line index of the header.
                    headerLineIndex = itemCounter;
                    break;
                } else {
                    item = csvFile.readLine();
                    itemCounter = itemCounter + 1;
                }
            }

            // add columns headers
            if (item != null) {
                for (int i = 0; i < item.Length; i++) {
                    // A repeated header name makes Columns.Add throw, since a DataTable cannot
                    // hold two columns with the same name.
                    dt.Columns.Add(item[i]);
                    lstHeader.Add(item[i]);
                }
            }

            // add data by rec
            while (csvFile.eof == false) {
                item = csvFile.readLine();
                // A new row is made for every line, but it is only added when its first cell is
                // non-empty.
                DataRow rec = dt.NewRow();

                // Lines whose first cell is empty are skipped.
                if (item != null)
                    if (item.Length > 0)
                        for (int i = 0; i < lstHeader.Count && i < item.Length; i++) {
                            if (!String.IsNullOrEmpty(item[0])) {
                                // Data values are indexed by header position; the cells a short
                                // line lacks are left empty.
                                rec[lstHeader[i]] = item[i];
                            }
                        }

                if (item != null && item.Length > 0 && !String.IsNullOrEmpty(item[0])) {
                    dt.Rows.Add(rec);
                }
            }

            return dt;

        } // process_csv

        public int process() {
            FileManager fm_data = new FileManager();
            fm_data.openFile(this.processFile);
            // An empty file returns 0 before parsing.
            if (fm_data.numRows <= 0) {
                return 0;
            }

            Boolean errFlag = false;
            int count = 0;

            DataTable dt1 = process_csv(this.processFile);
            if (dt1 != null) {
                DBProcess dataProcess = new DBProcess();
                for (int i = 0; i < dt1.Rows.Count; i++) {
                    ParameterRow rec = new ParameterRow();
                    rec.fromRow(dt1.Rows[i]);
                    // Rows go into the profile's upload_table_name; all the inserts share one
                    // DBProcess and are committed once below.
                    dataProcess.insert(rec, importInfo.upload_table_name);
                }
                if (!errFlag) {
                    count = dataProcess.commitTransaction();
                }

            }
            return count;
        } // process

        public ParameterRow getParamRow() { return this.importInfo; }
    }
}
