/*
 * Reads a fixed-width broker trade file, turns each line into a trade row priced, classed and
 * dated from the file and from product and client tables, and stores those rows in
 * Broker_Trade_ALVAVEX. It then groups the rows by 17 trade attributes, summing quantity and
 * amount, builds one summary row per non-zero group with a fresh sequence and a recomputed amount,
 * and tags each stored line with its group's sequence. processFile records the arguments and calls
 * process, which returns the number of summary rows; the summary rows are only returned, not saved
 * here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

using lib.common;
using lib.info;
using lib.query;
using lib.service;
using lib.data;
using lib.util;

namespace lib.interfaceFile
{
    public class UploadBrokerTradeALVAVEX : InterfaceWorkerBase
    {
        //Add interface dependent properties here
        string processfile;
        string currentLogonUser;
        ParameterRow importInfo;
        DateTime sysdate;

        public FileInfo fileInfo { get; set; }

        /// <summary>
        /// Must run before process, which reads the file through fileInfo; the path is used as
        /// given, with no from_path prefix.
        /// </summary>
        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processfile = a_file;
            sysdate = a_sysdate;
            importInfo = a_importInfo;
            fileInfo = new FileInfo(a_file);
            process();
        }

        public DataTable parseFile(string filename)
        {
            return processALVAVEXBrokerTrade(filename);
        }

        /// <summary>Stores the file's trades in Broker_Trade_ALVAVEX; returns the number of trades after summing them up.</summary>
        public int process()
        {
            return parseFile(fileInfo.FullName).Rows.Count;
        }

        public DataTable processALVAVEXBrokerTrade(string fileName)
        {
            // mainTable receives the summary rows and tempTable the per-line rows; both use the
            // BrokerTradeTable layout, whose lower-case names are reached here with other casing
            // because DataRow name lookups fall back to a case-insensitive match.
            DataTable mainTable = BrokerTradeTable();
            DataTable tempTable = BrokerTradeTable();
            var summary = new DataTable();
            // The file date comes from characters 6 to 11 of the file name, read as day, month and
            // two-digit year, so "aabbcc" becomes "20ccbbaa"; a name shorter than 12 characters
            // makes Substring throw.
            string fileDate = Path.GetFileName(fileName).Substring(6, 6);
            fileDate = "20" + fileDate.Substring(4, 2) + fileDate.Substring(2, 2) + fileDate.Substring(0, 2);
            // The inner query takes the first Client_account row of the fixed control account;
            // clients then holds the Client rows with that row's client code, and every trade in
            // the file uses them.
            var clients = dbEngine.qeryDataTable("SELECT * FROM Client WHERE client_code in ('" + (dbEngine.qeryDataTable("SELECT * FROM Client_account WHERE control_acct_no='101000060'").Rows[0])["client_code"] + "')");            
            // Product_v is loaded once and filtered in memory for each line's stockConnectInd; the
            // other per-line product lookups below still go to the database.
            var nameAndCode = dbEngine.qeryDataTable("SELECT * FROM Product_v");
            var fileRows = File.ReadAllLines(fileName);
            
            // Each line is a fixed-width record: side at 22, quantity at 23 to 37, settle date at
            // 89 to 96, product code at 107 to 112 and price digits at 248 to 260; a shorter line
            // makes Substring throw.
            foreach (var fileRow in fileRows)
            {
                DataRow row = tempTable.NewRow();
                DataRow calc_row;
                DataRow productRow;
                row["createby"] = "001";
                row["createtime"] = DateTime.Now;

                // A sequence number is drawn for every line, whether or not the duplicate test
                // below keeps it.
                row["seq"] = VisionUtil.getNextSeqNumber(dbEngine, "SEQ_BROKER_TRADE_ALVAVEX", "");
                row["Product_code"] = fileRow.Substring(107, 6);
                // The price has nine whole digits and four decimals with no point in the file:
                // "000000012" and "5000" give 12.5000.
                row["Price"] = Convert.ToDecimal(fileRow.Substring(248, 9) + "." + fileRow.Substring(257, 4));               
                // The amount uses the same 15 characters as the quantity, negated when the side is
                // S.
                row["Principal_amt"] = TransUtil.convertToDecimal((fileRow.Substring(22, 1).Equals("S") ? "-" : "") + fileRow.Substring(23, 15));               

                // Sums the Qty already stored in Broker_Trade_ALVAVEX under this file name and
                // product; this run's rows are not in the database yet, so only earlier loads
                // count.
                calc_row = dbEngine.qerySingleDataStatement("SELECT ISNULL(SUM(Qty),0) as Qty FROM Broker_Trade_ALVAVEX WHERE upload_filename = " + dbEngine.toSqlValue(Path.GetFileName(fileName)) + " and Product_Code = " + dbEngine.toSqlValue(fileRow.Substring(107, 6)));

                // For a one-line file, or any line whose text equals the second-to-last line, Qty
                // is the signed file quantity minus that stored sum, so S 1000 with -600 stored
                // gives -400; every other line gets the quantity as is for B and negated
                // otherwise. The Length == 1 test short-circuits, so a one-line file never indexes
                // position -1.
                row["Qty"] = ((fileRows.Length == 1 || fileRow == fileRows[fileRows.Length - 2]) ?
                    TransUtil.convertToDecimal((fileRow.Substring(22, 1).Equals("S") ? "-" : "") + fileRow.Substring(23, 15)) - (decimal)calc_row["Qty"] :
                    (fileRow.Substring(22, 1).Equals("B") ? TransUtil.convertToDecimal(fileRow.Substring(23, 15)) : TransUtil.convertToDecimal("-" + fileRow.Substring(23, 15))));

                // Only buys get Tran_type C; other sides keep an empty type, which the summary
                // matching below uses to pick the sign it expects.
                row["Tran_type"] = fileRow.Substring(22, 1).Equals("B") ? "C" : "";
                row["B_client_code"] = "G01001";
                // Client_type is broker_type of the first client row whose Main_Acct_Ind is 1;
                // with no such row Rows[0] throws.
                row["Client_type"] = DataTableUtils.filter(clients, new string[] { "Main_Acct_Ind" }, new string[] { "1" }).Rows[0]["broker_type"];
                // ParseExact checks the built file date and writes it back unchanged as yyyyMMdd;
                // an impossible date throws FormatException.
                row["Trade_date"] = DateTime.ParseExact(fileDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyyMMdd");
                // The product must be in Product_v, or Rows[0] throws.
                row["Specfic_cls"] = DataTableUtils.filter(nameAndCode, new string[] { "Product_code" }, new string[] { fileRow.Substring(107, 6) }).Rows[0]["stockConnectInd"];
                // Accrued interest gets the signed Qty and amount set above; calcAccruedInterest
                // sends their absolute values to the database.
                row["Accroud_int"] = calcAccruedInterest(fileRow.Substring(107, 6), (decimal)row["Qty"], (decimal)row["Principal_amt"], DateTime.ParseExact(fileRow.Substring(89, 8), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture));
                row["Settle_date"] = fileRow.Substring(89, 8);
                row["Hkcciss_crf"] = "";
                row["MPF_fund_type"] = "";
                productRow = dbEngine.qerySingleDataStatement("SELECT stamp_duty_ind,HK_broker_type,US_broker_type FROM Product WHERE product_code = " + dbEngine.toSqlValue(fileRow.Substring(107, 6)));
                // The account-type test after this reads clients.Rows[0], not the main-account row
                // used for Client_type: it sets 17 only for main account indicator 1, class 1 or
                // 4, category 1 or 2, SPSA not Y and status 1, 2 or 9, and an empty string
                // otherwise.
                row["Stamp_duty_ind"] = productRow["stamp_duty_ind"];
                //Account Type
                if ((clients.Rows[0]["main_Acct_Ind"].ToString() == "1") && (clients.Rows[0]["account_class"].ToString() == "1" || clients.Rows[0]["account_class"].ToString() == "4")
                        && (clients.Rows[0]["account_cat_code"].ToString() == "1" || clients.Rows[0]["account_cat_code"].ToString() == "2")
                        && (clients.Rows[0]["SPSA_Ind"].ToString().ToUpper() != "Y")
                        && (clients.Rows[0]["account_status"].ToString() == "1" || clients.Rows[0]["account_status"].ToString() == "2" || clients.Rows[0]["account_status"].ToString() == "9"))
                        row["Account_type"] = "17";
                else
                    row["Account_type"] = "";
                row["Group_code"] = "";
                //Ccass Instn Id
                row["CCASS_instt_ID"] = "";
                if (! VisionUtil.isNull(productRow["stamp_duty_ind"] as string))
                {
                    // Stamp duty indicator A gives A204 and B or G give B529, in either case; any
                    // other value leaves the empty id set above.
                    switch (productRow["stamp_duty_ind"] as string)
                    {
                        case "a":
                        case "A":
                            row["CCASS_instt_ID"] = "A204";
                            break;
                        case "b":
                        case "B":
                        case "g":
                        case "G":
                            row["CCASS_instt_ID"] = "B529";
                            break;
                    }
                }
                // HK_broker_type 1 gives _383 and 2 to 4 give _493; any other value, null
                // included, falls to US_broker_type, where 1 and 2 give _334, 3 _388, 4 _387, 5
                // _469 and anything else an empty broker number.
                switch(productRow["HK_broker_type"] as string){
                    case "1": row["Broker_no"] = "_383"; break;
                    case "2": row["Broker_no"] = "_493"; break;
                    case "3": row["Broker_no"] = "_493"; break;
                    case "4": row["Broker_no"] = "_493"; break;
                    default: switch(productRow["US_broker_type"] as string)
                    {
                        case "1": row["Broker_no"] = "_334"; break;
                        case "2": row["Broker_no"] = "_334"; break;
                        case "3": row["Broker_no"] = "_388"; break;
                        case "4": row["Broker_no"] = "_387"; break;
                        case "5": row["Broker_no"] = "_469"; break;
                        default: row["Broker_no"] = ""; break;
                    }
                    break;
                }

                row["Settle_prefix_id"] = "";
                row["Remarks"] = "";
                row["Status"] = "0";
                row["file_date"] = fileDate;
                row["Matched"] = "0";
                row["upload_filename"] = Path.GetFileName(fileName);
                // QtyOutReversal starts equal to the signed Qty, while QtyOut starts at "0".
                row["QtyOutReversal"] = row["Qty"];
                row["QtyOut"] = "0";
                row["send_status"] = "0";

                // The row is added only when compare returns -1 for its product, accrued interest,
                // trade date, type, price and settle date against the rows already in tempTable.
                if (DataTableUtils.compare(tempTable, new String[] { "Product_code", "Accroud_int", "Trade_date", "Tran_type", "Price", "Settle_date" }, new DataRow[] { row }) == -1)
                {
                    tempTable.Rows.Add(row);
                }

            }
            var groups = new string[] { "Trade_date", "Tran_type", "Product_code", "Client_type", "HKCCISS_CRF", "Settle_date", "Settle_prefix_id", "Group_code", "Broker_no", "Account_type", "Price", "Accroud_int", "Remarks", "Stamp_duty_ind", "Specfic_cls", "CCASS_instt_ID", "B_client_code" };
            var combined = new Dictionary<Tuple<string, string>, string>();
            combined.Add(new Tuple<string, string>("Qty", "Qty"), "sum");
            combined.Add(new Tuple<string, string>("Principal_amt", "Principal_amt"), "sum");
            // summarize groups tempTable on these 17 columns and sums Qty and Principal_amt per
            // group, so lines that differ only in quantity or amount fold into one summary row.
            summary = tempTable.summarize(groups, combined);
            foreach (DataRow row in summary.Rows)
            {
                DataRow mainTableRow = mainTable.NewRow();
                // A group whose quantities cancel to 0 yields no summary row, and its lines keep
                // an empty upload_seq.
                if ((decimal)row["Qty"] != 0) {
                    mainTableRow["Trade_date"] = row["Trade_date"];
                    mainTableRow["Tran_type"] = row["Tran_type"];
                    mainTableRow["Product_code"] = row["Product_code"];
                    mainTableRow["Client_type"] = row["Client_type"];
                    mainTableRow["HKCCISS_CRF"] = row["HKCCISS_CRF"];
                    mainTableRow["Settle_date"] = row["Settle_date"];
                    mainTableRow["Settle_prefix_id"] = row["Settle_prefix_id"];
                    mainTableRow["Group_code"] = row["Group_code"];
                    mainTableRow["Broker_no"] = row["Broker_no"];
                    mainTableRow["Account_type"] = row["Account_type"];
                    mainTableRow["Price"] = MiscUtil.nvl(row["Price"], 0);
                    mainTableRow["Accroud_int"] = row["Accroud_int"];
                    mainTableRow["Remarks"] = "";
                    mainTableRow["Stamp_duty_ind"] = row["Stamp_duty_ind"];
                    mainTableRow["Specfic_cls"] = row["Specfic_cls"];
                    mainTableRow["Qty"] = row["Qty"];
                    
                    mainTableRow["Principal_amt"] = row["Principal_amt"];
                    mainTableRow["CCASS_instt_ID"] = row["CCASS_instt_ID"];
                    mainTableRow["B_client_code"] = row["B_client_code"];
                    mainTableRow["createby"] = "001";
                    mainTableRow["createtime"] = DateTime.Now;
                    mainTableRow["seq"] = VisionUtil.getNextSeqNumber(dbEngine, "SEQ_BROKER_TRADE_ALVAVEX", "");
                    // The summed amount is replaced by quantity times price rounded to 2 places:
                    // -400 at 12.5 gives -5000.00.
                    mainTableRow["Principal_amt"] = Math.Round((decimal)row["Qty"] * (decimal)mainTableRow["Price"], 2);
                    int count = 0;
                    // Links stored lines to this summary when product, type, trade date, settle
                    // date, accrued interest and price match, and quantity times price is positive
                    // for C or negative for any other type.
                    foreach (DataRow row2 in tempTable.Rows)
                    {
                        var principle_amt = Math.Round((decimal)row2["Qty"] * (decimal)row2["Price"], 2);
                        if ((string)row2["Product_code"] == (string)mainTableRow["Product_code"] &&
                           (string)row2["Tran_type"] == (string)mainTableRow["Tran_type"] &&
                           (string)row2["Trade_date"] == (string)mainTableRow["Trade_date"] &&
                           (string)row2["Settle_date"] == (string)mainTableRow["Settle_date"] &&
                           (decimal)row2["Accroud_int"] == (decimal)mainTableRow["Accroud_int"] &&
                           (decimal)row2["Price"] == (decimal)mainTableRow["Price"] &&
                           (mainTableRow["Tran_type"].ToString() == "C" ? principle_amt > 0 : principle_amt < 0))
                        {

                            row2["upload_seq"] = (string)mainTableRow["seq"];
                            count = count + 1;
                        }
                    }

                    // no_of_trade is the number of lines tagged in the loop above, stored as text.
                    mainTableRow["no_of_trade"] = Convert.ToString(count);
                    mainTableRow["rejected"] = 0;
                    mainTableRow["rejected_by"] = "N";
                    mainTableRow["SignVerify"] = "N";
                    mainTableRow["OverrideRejected"] = "N";
                    mainTableRow["OverrideRejectedBy"] = "N";
                    mainTableRow["TradeAttribute"] = "N";
                    mainTableRow["DataMatch"] = "N";
                    mainTableRow["IsCompulsory"] = "N";
                    mainTableRow["IsPreRefHoliday"] = "N";
                    mainTableRow["HasBuyRowData"] = "N";
                    mainTableRow["HasBuyRowDataOnBELRARELPriceDifferentTrade"] = "N";
                    mainTableRow["HasBuyRowDataOnBELRARELPriceIPOTrade"] = "N";
                    mainTableRow["DataNotAmended"] = "N";
                    mainTableRow["TradeAmended"] = "N";
                    mainTableRow["PriceMatched"] = "N";
                    mainTableRow["SODMatched"] = "N";

                    mainTable.Rows.Add(mainTableRow);
                }
            }

            int index = 0;
            foreach(DataRow row in tempTable.Rows){
                // Both reference dates of every stored line take the file date, not the line's own
                // settle date.
                tempTable.Rows[index]["ref_trade_date"] = DateTime.ParseExact(fileDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyyMMdd");
                tempTable.Rows[index]["ref_Settle_date"] = DateTime.ParseExact(fileDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyyMMdd");
                index++;
            }

            // Only the per-line rows are written here; the caller gets mainTable, and process uses
            // just its row count.
            dbEngine.bulkCopyData(tempTable, "Broker_Trade_ALVAVEX");
            return mainTable;
        }

        /// <summary>
        /// Returns the value of dbo.calcAccruedInterest for the settle date, product, product
        /// attributes from Product_v, absolute quantity and amount, and Multiple (0 when blank);
        /// ISNULL turns a null result into 0.
        /// </summary>
        private decimal calcAccruedInterest(string product_id, decimal qty, decimal amt, DateTime settle_date)
        {
            var productRow = dbEngine.qerySingleDataStatement("SELECT * FROM Product_v WHERE product_code = " + dbEngine.toSqlValue(product_id));
            string l_calcu_query = "SELECT isnull(dbo.calcAccruedInterest('" + settle_date.ToString("yyyy-MM-dd") + "',"
            + dbEngine.toSqlValue(product_id) + ","
            + "'" + (productRow["currency_code"]) + "',"
            + Math.Abs(qty) + ","
            + (amt == 0 ? "0" : Math.Abs(amt) + "") + ","
            + "'" + (productRow["MPF_type"]) + "',"
            + "'" + (productRow["MPF_fund_type"]) + "',"
            + "'" + (productRow["product_type"]) + "',"
            + "'" + (productRow["product_class"]) + "',"
            + "'" + (productRow["CMBSInd"]) + "',"
            + "'" + (productRow["local_market_type"]) + "',"
            + "'" + (productRow["current_factor"]) + "',"
            + "'" + (productRow["last_amt_decimal_point"]) + "',"
            + (double.Parse((productRow["Multiple"].ToString() != "" ? Convert.ToDouble(productRow["Multiple"])
                : 0) + "")) + "),0)accrou_int";
            return (decimal)dbEngine.qerySingleDataStatement(l_calcu_query)["accrou_int"];
        }

        /// <summary>
        /// Only price, qty, principal_amt and accroud_int are decimal and createtime is DateTime;
        /// every other column is a string column, which is why string casts and values such as "0"
        /// work on them.
        /// </summary>
        private DataTable BrokerTradeTable(){
            var table = new DataTable();
            table.Columns.Add("seq");
            table.Columns.Add("product_code");
            table.Columns.Add("price", typeof(decimal));
            table.Columns.Add("trade_date");
            table.Columns.Add("tran_type");
            table.Columns.Add("qty", typeof(decimal));
            table.Columns.Add("principal_amt", typeof(decimal));
            table.Columns.Add("no_of_trade");
            table.Columns.Add("stamp_duty_ind");
            table.Columns.Add("specfic_cls");
            table.Columns.Add("accroud_int", typeof(decimal));
            table.Columns.Add("settle_date");
            table.Columns.Add("settle_prefix_id");
            table.Columns.Add("group_code");
            table.Columns.Add("client_type");
            table.Columns.Add("broker_no");
            table.Columns.Add("account_type");
            table.Columns.Add("HKCCISS_CRF");
            table.Columns.Add("MPF_fund_type");
            table.Columns.Add("remarks");
            table.Columns.Add("status");
            table.Columns.Add("CCASS_instt_ID");
            table.Columns.Add("B_client_code");

            table.Columns.Add("rejected");
            table.Columns.Add("rejected_by");
            table.Columns.Add("SignVerify");
            table.Columns.Add("OverrideRejected");
            table.Columns.Add("OverrideRejectedBy");
            table.Columns.Add("TradeAttribute");
            table.Columns.Add("DataMatch");
            table.Columns.Add("IsCompulsory");
            table.Columns.Add("IsPreRefHoliday");
            table.Columns.Add("HasBuyRowData");
            table.Columns.Add("HasBuyRowDataOnBELRARELPriceDifferentTrade");
            table.Columns.Add("HasBuyRowDataOnBELRARELPriceIPOTrade");
            table.Columns.Add("DataNotAmended");
            table.Columns.Add("TradeAmended");
            table.Columns.Add("PriceMatched");
            table.Columns.Add("SODMatched");
            table.Columns.Add("createby");
            table.Columns.Add("createtime", typeof(DateTime));
            table.Columns.Add("file_date");
            table.Columns.Add("Matched");
            table.Columns.Add("upload_filename");
            table.Columns.Add("QtyOutReversal");
            table.Columns.Add("QtyOut");
            table.Columns.Add("send_status");
            table.Columns.Add("ref_trade_date");
            table.Columns.Add("ref_Settle_date");
            table.Columns.Add("upload_seq");
            return table;
        }

        /// <summary>
        /// Builds an empty table of client account columns, all strings since no type is given.
        /// </summary>
        private DataTable ClientTradeTable()
        {
            var table = new DataTable();
            table.Columns.Add("Client_account");
            table.Columns.Add("Client_Code");
            table.Columns.Add("EDDA_Code");
            table.Columns.Add("Ccass_Instt_Id");
            table.Columns.Add("Ccass_Settl_Ac");
            table.Columns.Add("CCASSCheckStatus");
            table.Columns.Add("ChangeSequence");
            table.Columns.Add("Ccass_Short_Name");
            table.Columns.Add("InternetTrading");
            table.Columns.Add("Statement_Ind");
            table.Columns.Add("ImportSTM");
            table.Columns.Add("AC_Open_Date");
            table.Columns.Add("AC_Close_Date");
            table.Columns.Add("IPV_MARGIN_ACC_EXP_DAT");
            table.Columns.Add("createby");
            table.Columns.Add("createtime");
            return table;
        }

    }
}
