/*
 * Imports executed trades from a delimited file. processCSV maps fixed cell positions of each data
 * line into a typed table. process inserts every row into the profile's upload table through one
 * DBProcess and commits. It then asks TradeExecutionQueries to generate trades, and generates the
 * trading summary only when its status query returns no rows. The result is the commit's count.
 */
using lib.data;
using lib.process;
using System;
using System.Data;
using System.IO;
using lib.common;

namespace lib.interfaceFile
{
    public class TradeExecution : IInterfaceFile {
        string processFile;
        ParameterRow importInfo;
        FileInfo _fileInfo;
        public FileInfo fileInfo { get => _fileInfo; set => _fileInfo = value; }

        public TradeExecution(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            importInfo = a_importInfo;
        }

        public DataTable processCSV(string filename) {
            // Taken once, so every row of one file gets the same imp_date.
            DateTime sysdate = DateTime.Now;
            var format = "yyyyMMdd";
            DataTable dt = new DataTable();

            dt.Columns.Add("rec_seq", typeof(long));
            dt.Columns.Add("transact_date", typeof(DateTime));
            dt.Columns.Add("transact_type");
            dt.Columns.Add("product_code");
            dt.Columns.Add("product_id", typeof(long));
            dt.Columns.Add("amount", typeof(double));
            dt.Columns.Add("gross_amt", typeof(double));
            dt.Columns.Add("net_amt", typeof(double));
            dt.Columns.Add("cp_code");
            dt.Columns.Add("cp_bic_code");
            dt.Columns.Add("client_code");
            dt.Columns.Add("client_bic_code");
            dt.Columns.Add("acct_centre");
            dt.Columns.Add("file_name");

            dt.Columns.Add("gardenor_product_code");
            dt.Columns.Add("broker_code");
            dt.Columns.Add("remark");

            dt.Columns.Add("imp_date", typeof(DateTime));

            //Read File input
            FileManager csvFile = new FileManager();
            csvFile.open(filename, false);

            // Read header
            _ = csvFile.readLine();

            // add data by rec
            while (csvFile.eof == false) {
                string[] item = csvFile.readLine();

                // Every line after the header becomes a row, so each must have at least 19 cells;
                // a shorter line throws and ends the parse.
                if (item != null) {
                    DataRow rec = dt.NewRow();

                    rec["rec_seq"] = 0;
                    rec["transact_date"] = GeneralUtility.formatDate(item[0], format);
                    // Only the first character is kept, upper-cased; an empty cell makes Substring
                    // throw.
                    rec["transact_type"] = item[1].Substring(0, 1).ToUpper();
                    rec["product_code"] = item[2].Trim();
                    // For these two codes only, the last three characters are dropped:
                    // "946_CCCHAN_F1_100" becomes "946_CCCHAN_F1".
                    if (rec["product_code"].ToString() == "946_CCCHAN_F1_100" || rec["product_code"].ToString() == "948_CCCHAN_F1_100") {
                        rec["product_code"] = rec["product_code"].ToString().Substring(0, rec["product_code"].ToString().Length - 3);
                    }

                    // amount is parsed as it stands, while the two money cells have their
                    // thousands commas removed first, so "1,234.50" gives 1234.5.
                    rec["amount"] = Convert.ToDouble(item[5]);
                    rec["gross_amt"] = Convert.ToDouble(item[6].Replace(",", "").Trim());
                    rec["net_amt"] = Convert.ToDouble(item[7].Replace(",", "").Trim());
                    rec["cp_code"] = item[12].Trim();
                    rec["cp_bic_code"] = item[13].Trim();
                    // Every row gets the same fixed client code, and cell 14 is not read.
                    rec["client_code"] = "GARDENOR-HK";
                    rec["client_bic_code"] = item[15].Trim();
                    rec["acct_centre"] = item[16].Trim();

                    rec["gardenor_product_code"] = item[17].Trim();
                    rec["broker_code"] = item[18].Trim();
                    // remark holds the same cell as gross_amt, trimmed but with its commas kept.
                    rec["remark"] = item[6].Trim();

                    // file_name is filled with the profile's interface_name, not the file path.
                    rec["file_name"] = this.importInfo.get("interface_name");

                    rec["imp_date"] = sysdate;
                    dt.Rows.Add(rec);
                } // if
            } // while

            return dt;
        } // processCSV

        public int process() {
            
            FileManager fm_data = new FileManager();
            fm_data.openFile(this.processFile);
            if (fm_data.numRows <= 0) {
                return 0;
            }

            TradeExecutionQueries queries = new TradeExecutionQueries();

            DataTable dt1 = processCSV(this.processFile);
            int count = 0;
            if (dt1 != null) {
                DBProcess dataProcess = new DBProcess();
                for (int i = 0; i < dt1.Rows.Count; i++) {
                    ParameterRow rec = new ParameterRow();
                    rec.fromRow(dt1.Rows[i]);
                    dataProcess.insert(rec, importInfo.upload_table_name);
                }
                count = dataProcess.commitTransaction();

                // Trade generation runs after the commit, whatever count the commit returned.
                queries.genTrade();
                var summ_query = new TradingSummaryQueries();
                // The summary is generated only when getStatus finds no existing rows.
                if (summ_query.getStatus().numRows == 0) {
                    summ_query.genSummary();
                }
            }
            return count;
        } // process
    }
}
