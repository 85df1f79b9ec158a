/*
 * Runs the trade, IPO, custodian balance and authorisation uploads, either through
 * examples.RunInterface or by calling UploadCaccTrade.process directly, and then reads the stored
 * rows back through the shared engine. The run date is fixed at 2 March 2026 for every upload.
 * Each test first deletes rows under its own T7- key prefix, so a rerun starts from the same table
 * state and the counts it checks cover only its own rows. exec, engine, file and tempFile come
 * from FoundationJobTests through the static using.
 */
using System;
using System.Data;
using System.IO;
using lib.data;
using lib.interfaceFile;
using lib.util;
using Xunit;
using static tests.FoundationJobTests;

namespace tests
{
    /// <summary>The uploads of CaccTradeUpload.cs, run as the back office runs them.</summary>
    public class CaccTradeUploadJobTests
    {
        /// <summary>
        /// The run date passed to every upload; buss_date, bal_date and trade_date are all checked
        /// against it even where the file gives a different date.
        /// </summary>
        private static readonly DateTime s_date = new DateTime(2026, 3, 2);


        /// <summary>
        /// Runs the query text as given, with no parameters.
        /// </summary>
        private static DataTable rows(string a_sql) { return engine.qeryDataTable(a_sql); }

        /// <summary>The rows of the query as "a:b,c:d".</summary>
        private static string joined(string a_sql)
        {
            string l_text = "";
            // Joins each row's values with ":" and the rows with ","; for example, rows (A001,
            // 70.0000, BRK1) and (A002, 30.0000, BRK1) become
            // "A001:70.0000:BRK1,A002:30.0000:BRK1", and no rows give "".
            foreach (DataRow l_row in rows(a_sql).Rows) l_text += (l_text.Length > 0 ? "," : "") + string.Join(":", l_row.ItemArray);
            return l_text;
        }

        [Fact]
        public void uploadIpoMasterStoresABlankCellAsNull()
        {
            // Clearing the T7- codes first makes the count of 2 below count only this run's rows.
            exec("DELETE FROM ipo_master WHERE ipo_code LIKE 'T7-%'");
            // The second line leaves product_name, offer_price, lot_size and listing_date empty;
            // the asserts expect these to be stored as NULL, not as empty text or zero.
            examples.RunInterface.run("UploadIpoMaster", file(".csv", "ipo_code,product_code,product_name,ccy,offer_price,lot_size,close_date,listing_date\n"
                + "T7-IPO1,09999,NEW CO,HKD,12.5,500,20260310,20260316\nT7-IPO2,09998,,HKD,,,20260311,\n"), s_date);
            DataTable l_rows = rows("SELECT * FROM ipo_master WHERE ipo_code LIKE 'T7-%' ORDER BY ipo_code");
            Assert.Equal(2, l_rows.Rows.Count);
            // The expected value is boxed as object, so it is equal only if the column comes back
            // as a decimal; a double 12.5 would fail.
            Assert.Equal(12.5m, l_rows.Rows[0]["offer_price"]);
            // The file's yyyyMMdd text 20260316 is expected to be stored as a date.
            Assert.Equal(new DateTime(2026, 3, 16), l_rows.Rows[0]["listing_date"]);
            foreach (string l_col in new[] { "product_name", "offer_price", "lot_size", "listing_date" }) Assert.Equal(DBNull.Value, l_rows.Rows[1][l_col]);
        }

        [Fact]
        public void uploadCaccTradeReadsTheLayoutOfItsProfile()
        {
            exec("DELETE FROM cacc_trade WHERE trade_ref LIKE 'T7-G%'");
            // The header names (ref, tdate, acct, prod, bs, broker) are not the table's column
            // names, yet broker is stored in broker_code, so the column mapping has to come from
            // the profile's layout.
            examples.RunInterface.run("UploadCaccTrade", file(".csv", "ref,tdate,sdate,acct,prod,bs,qty,price,ccy,broker\nT7-G1,20260302,20260304,A001,00005,B,100,60.5,HKD,BRK1\n"), s_date);
            DataTable l_rows = rows("SELECT * FROM cacc_trade WHERE trade_ref LIKE 'T7-G%'");
            Assert.Single(l_rows.Rows);
            Assert.Equal("BRK1", l_rows.Rows[0]["broker_code"]);
            Assert.Equal(100m, l_rows.Rows[0]["qty"]);
        }

        /// <summary>The layouts with rules of their own, each picked by the profile's Name; an unknown name loads nothing.</summary>
        [Fact]
        public void uploadCaccTradeLayoutsOmgeoFounderDalvibex()
        {
            exec("DELETE FROM cacc_trade WHERE trade_ref LIKE 'T7-L%'");
            // Loads UploadCaccTrade's profile, overwrites its Name to pick the layout, and returns
            // what process() returns, which these asserts treat as the number of rows loaded.
            Func<string, string, int> run = (a_name, a_file) =>
            {
                ParameterRow l_profile = examples.RunInterface.profile(engine, "UploadCaccTrade");
                l_profile.Name = a_name;
                return new UploadCaccTrade(a_file, s_date, l_profile).process();
            };
            // each allocation takes its own trade's details
            Assert.Equal(3, run("OmgeoTradeAlloc", file(".txt", "T,T7-L1,20260302,20260304,00005,B,60.5,HKD,BRK1\nA,T7-L1,A001,70\nA,T7-L1,A002,30\n"
                + "T,T7-L2,20260302,20260304,00700,S,400,HKD,BRK2\nA,T7-L2,A003,5\nA,T7-L22,A009,1\n")));
            // T lines carry a trade's dates, product, price and broker, and A lines add an account
            // and quantity. Only the three A lines that share a trade_ref with a T line are
            // stored: the line for T7-L22 has no T line, so 3 of the 4 are loaded, and A003 takes
            // BRK2 from its own trade, not BRK1.
            Assert.Equal("A001:70.0000:BRK1,A002:30.0000:BRK1,A003:5.0000:BRK2", joined("SELECT acct_no, qty, broker_code FROM cacc_trade WHERE trade_ref LIKE 'T7-L%' ORDER BY acct_no"));
            // the first line names the market; US lines have no currency
            Assert.Equal(1, run("FounderTrades", file(".csv", "US\nT7-LUS,20260302,20260303,A004,AAPL,B,10,180\n")));
            Assert.Equal(1, run("FounderTrades", file(".csv", "HK\nT7-LHK,20260302,20260304,A004,00005,S,400,61,HKD\n")));
            // ORDER BY trade_ref DESC puts T7-LUS before T7-LHK. The US row is stored with USD
            // even though its line has no currency field.
            Assert.Equal("US:USD,HK:HKD", joined("SELECT market, ccy FROM cacc_trade WHERE trade_ref IN ('T7-LUS', 'T7-LHK') ORDER BY trade_ref DESC"));
            // a daily file's trades are of the run's date
            Assert.Equal(1, run("DalvibexDailyTranCSV", file(".csv", "ref,acct,prod,bs,qty,price,ccy,sdate\nT7-LD1,A005,00005,B,400,61,HKD,20260304\n")));
            // The daily layout has no trade-date column, so the stored trade_date is expected to
            // equal s_date.
            Assert.Equal(s_date, rows("SELECT trade_date FROM cacc_trade WHERE trade_ref = 'T7-LD1'").Rows[0][0]);
            // A profile Name that matches no layout makes process() return 0.
            Assert.Equal(0, run("NoSuchLayout", file(".csv", "x\nT7-LX\n")));
        }

        [Fact]
        public void excelUploadCustodianAccBalStoresTheSheetWithTheRunDate()
        {
            exec("DELETE FROM custodian_acc_bal WHERE acct_no LIKE 'T7-%'");
            // Columns.Add(name) makes each column a string, so the balance is written to the sheet
            // as the text "1000.5" and the upload has to turn it into the decimal 1000.5.
            DataTable l_sheet = new DataTable();
            foreach (string l_name in new[] { "custodian_code", "acct_no", "ccy", "balance" }) l_sheet.Columns.Add(l_name);
            l_sheet.Rows.Add("CUST1", "T7-C1", "HKD", "1000.5");
            l_sheet.Rows.Add("CUST1", "T7-C2", "USD", "20");
            string l_file = tempFile(".xlsx");
            ExcelExportUtil.exportExcelFile(l_sheet, l_file, "Balances");
            examples.RunInterface.run("ExcelUploadCustodianAccBal", l_file, s_date);
            DataTable l_rows = rows("SELECT * FROM custodian_acc_bal WHERE acct_no LIKE 'T7-%' ORDER BY acct_no");
            Assert.Equal(2, l_rows.Rows.Count);
            Assert.Equal(1000.5m, l_rows.Rows[0]["balance"]);
            // bal_date is not in the sheet; it has to come from the run date.
            Assert.Equal(s_date, l_rows.Rows[1]["bal_date"]);
        }

        [Fact]
        public void csvUploadCACCTradeStampsTheBusinessDateTimeAndUser()
        {
            exec("DELETE FROM cacc_trade WHERE trade_ref LIKE 'T7-C%'");
            // The trade date in the file (20260227) differs from s_date, so a buss_date equal to
            // s_date shows it was taken from the run, not from the file.
            examples.RunInterface.run("CSVUploadCACCTrade", file(".csv", "ref,tdate,sdate,acct,prod,bs,qty,price,ccy\nT7-C1,20260227,20260303,A002,00700,S,200,400,HKD\n"), s_date);
            DataRow l_row = rows("SELECT * FROM cacc_trade WHERE trade_ref = 'T7-C1'").Rows[0];
            Assert.Equal(s_date, l_row["buss_date"]);
            Assert.Equal("demo", l_row["create_user"]);
            // Only checked for being set, because the clock time of the run is not known in
            // advance.
            Assert.NotEqual(DBNull.Value, l_row["create_time"]);
        }

        [Fact]
        public void csvUploadCaccAuthStoresBlanksAsNullAndTheUser()
        {
            exec("DELETE FROM cacc_auth WHERE acct_no LIKE 'T7-%'");
            // The first line's "to" is empty and the second line's id is empty; both are expected
            // to be NULL, while a filled "to" becomes expiry_date.
            examples.RunInterface.run("CSVUploadCaccAuth", file(".csv", "acct,name,id,type,from,to\nT7-A1,Chan Tai Man,A123,SIGN,20260301,\nT7-A2,Lee,,VIEW,20260301,20261231\n"), s_date);
            DataTable l_rows = rows("SELECT * FROM cacc_auth WHERE acct_no LIKE 'T7-%' ORDER BY acct_no");
            Assert.Equal(2, l_rows.Rows.Count);
            Assert.Equal(DBNull.Value, l_rows.Rows[0]["expiry_date"]);
            Assert.Equal(DBNull.Value, l_rows.Rows[1]["auth_id_no"]);
            Assert.Equal(new DateTime(2026, 12, 31), l_rows.Rows[1]["expiry_date"]);
            Assert.Equal("demo", l_rows.Rows[0]["create_by"]);
        }
    }
}
