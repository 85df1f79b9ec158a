/*
 * Turns a comma-separated holdings file into queued transactions. processCSV parses the data lines
 * into a typed table. process then resolves each row's product, first by product code, bank
 * reference and location and, failing that, by product code alone, and queues an "O" transaction
 * on one ProcessQueue for every row it resolves. Once all rows are queued, a BMO file is generated
 * for the settle date of the last row and the queue is run. Rows whose product cannot be found are
 * only reported on the console.
 */
using lib.data;
using lib.process;
using System;
using System.Data;
using System.IO;
using System.Linq;
using lib.common;

namespace lib.interfaceFile
{
    public class DcassHoldingReconciliation : IInterfaceFile {
        string processFile;
        ParameterRow importInfo;
        FileInfo _fileInfo;
        public FileInfo fileInfo { get => _fileInfo; set => _fileInfo = value; }
        
        public DcassHoldingReconciliation(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            importInfo = a_importInfo;
        }

        /// <summary>
        /// Fills the table from fixed cell positions, and no header line is skipped: cell 0 is the
        /// account, 1 the bank reference, 2 the custodian, and 3 to 12 the remaining fields in the
        /// order they are added above. A line is used only when it has more than two cells and its
        /// first cell does not start with "Sub". Such a line must have at least 13 cells, or the
        /// indexing throws.
        /// </summary>
        public DataTable processCSV(string filename) {
            var format = "yyyy-MM-dd-HH_mm_ss";
            DataTable dt = new DataTable();

            dt.Columns.Add("custodian");
            dt.Columns.Add("account");
            dt.Columns.Add("bank_ref");
            dt.Columns.Add("isin_code");
            dt.Columns.Add("product_code");
            dt.Columns.Add("product_name");
            dt.Columns.Add("location_code");
            dt.Columns.Add("transaction_ccy");
            dt.Columns.Add("broker_ref");
            dt.Columns.Add("settle_date");
            dt.Columns.Add("settle_ccy");

            dt.Columns.Add("holding_qty", typeof(double));
            dt.Columns.Add("cost_amt", typeof(double));
            dt.Columns.Add("sign");

            //Read File input
            FileManager csvFile = new FileManager();
            csvFile.open(filename, false);

            // add data by rec
            while (!csvFile.eof) {
                string[] item = csvFile.readLine();

                if (item != null && item.Length > 2) {
                    if(!item[0].StartsWith("Sub")) {
                        DataRow rec = dt.NewRow();

                        rec["custodian"] = item[2];
                        rec["account"] = item[0];
                        rec["bank_ref"] = item[1];
                        rec["isin_code"] = item[3];
                        rec["product_code"] = item[4];
                        rec["product_name"] = item[5];
                        rec["location_code"] = item[6];
                        rec["transaction_ccy"] = item[7];
                        rec["broker_ref"] = item[8];

                        rec["settle_date"] = GeneralUtility.formatDate(item[9], format);
                        // Every row gets USD as its settle currency, whatever the file holds.
                        rec["settle_ccy"] = "USD"; // USD only

                        rec["holding_qty"] = Convert.ToDouble(item[10]);
                        rec["cost_amt"] = Convert.ToDouble(item[11]);
                        rec["sign"] = item[12];

                        dt.Rows.Add(rec);
                    }
                } // if item
            } // while

            return dt;

        } // processCSV

        public int process() {
            
            ProcessQueue queue_process = new ProcessQueue();

            FileManager fm_data = new FileManager();
            fm_data.openFile(this.processFile);
            // A file with no rows stops here with 0, before any parsing or queueing.
            if (fm_data.numRows <= 0) {
                return 0;
            }

            DataTable dt1 = processCSV(this.processFile);
            if (dt1 != null) {
                // Declared outside the loop so that, once the loop ends, it holds the last row's
                // settle date for generateBMO below; it stays empty when the table has no rows.
                string settle_date = "";
                for (int i = 0; i < dt1.Rows.Count; i++) { // rows copied
                    string qty = dt1.Rows[i]["holding_qty"].ToString();
                    string cost_amt = dt1.Rows[i]["cost_amt"].ToString();
                    settle_date = dt1.Rows[i]["settle_date"].ToString();
                    string product_code = dt1.Rows[i]["product_code"].ToString();
                    string bank_ref = dt1.Rows[i]["bank_ref"].ToString();
                    string location_code = dt1.Rows[i]["location_code"].ToString();

                    //Check security existance
                    ProductInfoQueries queries = new ProductInfoQueries();
                    DataTable dt = new DataTable();
                    dt = queries.getUnderlyingBankInfo(product_code, bank_ref, location_code);

                    // The bank-specific lookup is tried first; the lookup by product code alone is
                    // the fallback.
                    if (dt == null || dt.Rows.Count <= 0) {
                        dt = queries.getUnderlyingInfo(product_code);
                        if (dt == null || dt.Rows.Count <= 0) {
                            Console.WriteLine("product ({0}) not found", product_code);


                        }
                    }

                    if (dt != null && dt.Rows.Count > 0) {
                        ProductInfoRow product = new ProductInfoRow();
                        ParameterRow queueRow = new ParameterRow();
                        product.fromRow(dt.Rows[0]);
                        queueRow.product_id = product.product_id;
                        queueRow.transact_type = "O";
                        queueRow.transact_date = settle_date;
                        queueRow.settle_date = settle_date;
                        queueRow.amount = qty;
                        queueRow.broker_bic_code = dt1.Rows[i]["broker_ref"].ToString();
                        queueRow.client_bic_code = GeneralUtility.GetMyBIC();

                        queueRow.gross_amt = cost_amt;
                        queueRow.processed_flag = "N";
                        queueRow.custodian_bic_code = "";
                        queueRow.intermediary_bic_code = "";
                        queueRow.create_by = "imp";

                        queue_process.addQueue(queueRow);
                    }


                } // for
                string tradeFile = importInfo.get("trade_file");

                // Runs once, after every row has been queued; processQueue then processes
                // everything added above.
                queue_process.generateBMO(settle_date, tradeFile, importInfo.get("trade_file_path"), PopupMessage.msgBox);
                queue_process.processQueue("Data Refreshed", "");
            }
            // The count is of parsed rows, so rows skipped for an unknown product are included in
            // it.
            return dt1 == null ? 0 : dt1.Rows.Count;
        } // process
    }
}
