/*
 * Builds one-sheet xlsx files from a DataTable with ExcelExportUtil and runs each Excel upload
 * through examples.RunInterface with run date 2 March 2026, then queries the target table with a
 * p0 parameter. Test rows use T9- keys, which each test deletes first. Some tests rewrite the
 * job's row in Params_UploadExportFile; most put the value back in a finally block, because the
 * profile is shared with other runs of the same job.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using lib.util;
using Xunit;
using static tests.FoundationJobTests;

namespace tests
{
    /// <summary>The Excel uploads, each run as the back office runs it (examples.RunInterface).</summary>
    public class ExcelUploadJobTests
    {
        /// <summary>An xlsx file of one sheet: its columns, then the cells row by row.</summary>
        static string xlsx(string a_sheet, string a_cols, params object[] a_cells)
        {
            DataTable l_table = new DataTable();
            foreach (string l_col in a_cols.Split(',')) l_table.Columns.Add(l_col, typeof(object));
            // a_cells is a flat list, cut into rows the width of the column count. With 2 columns,
            // the 4 cells T9-S1, ast, T9-S2, BOND give 2 rows; a short final chunk makes a row
            // with fewer values.
            for (int i = 0; i < a_cells.Length; i += l_table.Columns.Count) l_table.Rows.Add(a_cells.Skip(i).Take(l_table.Columns.Count).ToArray());
            string l_file = tempFile(".xlsx");
            ExcelExportUtil.exportExcelFile(l_table, l_file, a_sheet);
            return l_file;
        }

        /// <summary>
        /// p0 is always added, holding null when no value is given, even if the query does not use
        /// it.
        /// </summary>
        static DataTable rows(string a_sql, string a_value = null)
        {
            var l_params = engine.createParameterList();
            l_params.Add(engine.createParameter("p0", a_value));
            return engine.qeryDataTable(a_sql, l_params);
        }

        static string run(string a_job, string a_file) { return examples.RunInterface.run(a_job, a_file, new DateTime(2026, 3, 2)); }

        static void setProfile(string a_job, string a_column, object a_value)
        {
            // The column name is put into the SQL text; the value and the job id go in as
            // parameters p0 and p1.
            exec("UPDATE Params_UploadExportFile SET " + a_column + " = @p0 WHERE interface_id = @p1", a_value, a_job);
        }

        [Theory]
        [InlineData("ExcelUploadCACCChannelInfo", "Sheet1", "cacc_channel_info", "acct_no,channel_code,channel_name", "T9-C1,WEB,Web")]
        [InlineData("ExcelUploadCCY", "Sheet1", "excel_upload_ccy", "ccy,ccy_name,rate", "T9-USD,US Dollar,7.8")]
        [InlineData("ExcelUploadCCYPOSANG", "Sheet1", "excel_upload_ccy_posang", "acct_no,ccy,position_amt", "T9-P1,HKD,100.5")]
        [InlineData("ExcelUploadCashPosition", "Sheet1", "excel_upload_cash_position", "acct_code,ccy,cash_balance", "T9-CP1,HKD,20")]
        [InlineData("ExcelUploadClientAcc", "Sheet1", "excel_upload_clientacc", "client_code,acct_code,acct_name", "T9-CL1,A1,Chan")]
        [InlineData("ExcelUploadProductBonds", "Sheet1", "excel_upload_product_bonds", "product_code,isin_code,coupon,maturity_date", "T9-B1,XS01,5.25,2030-01-31")]
        [InlineData("ExcelUploadProductDailyStat", "Sheet1", "excel_upload_product_daily_stat", "product_code,stat_date,volume", "T9-D1,2026-03-02,100")]
        [InlineData("ExcelUploadProductMonthlyStat", "Portfolio", "excel_upload_product_monthly_stat", "product_code,stat_month,volume", "T9-M1,202602,10")]
        [InlineData("ExcelUploadProductEligible", "Sheet1", "excel_upload_product_eligible", "product_code,eligible_flag", "T9-E1,Y")]
        [InlineData("ExcelUploadProductInfo", "Distribution", "excel_upload_product_info", "product_code,product_name", "T9-I1,Info")]
        [InlineData("ExcelUploadTradingGroup", "Sheet1", "trading_group", "tg_code,acct_centre_code,acct_centre_desc", "T9-TG0,AC0,Centre 0")]
        public void uploadStoresTheSheetsRowsInItsTable(string a_job, string a_sheet, string a_table, string a_cols, string a_row)
        {
            // The first column is the key used to clear old rows and to find the new one.
            string l_key = a_cols.Split(',')[0];
            exec("DELETE FROM " + a_table + " WHERE " + l_key + " LIKE 'T9-%'");
            // a_row is split into strings, so every cell is written as text, for example "7.8" and
            // "2030-01-31".
            run(a_job, xlsx(a_sheet, a_cols, a_row.Split(',')));
            Assert.Single(rows("SELECT * FROM " + a_table + " WHERE " + l_key + " = @p0", a_row.Split(',')[0]).Rows);
        }

        [Fact]
        public void ralnenixChannelInfoMapsItsHeadersOntoTheChannelInfoColumns()
        {
            exec("DELETE FROM cacc_channel_info WHERE acct_no LIKE 'T9-%'");
            // The headers are in a different order and include an unused Other column; the asserts
            // show that columns are matched by header name, giving channel_code TEL and
            // channel_name Phone.
            run("RALNENIXExcelUploadCACCChannelInfo", xlsx("Sheet1", "Channel Name,Account No,Other,Channel Code", "Phone", "T9-R1", "x", "TEL"));
            DataRow l_row = rows("SELECT * FROM cacc_channel_info WHERE acct_no = 'T9-R1'").Rows[0];
            Assert.Equal("TEL|Phone", l_row["channel_code"] + "|" + l_row["channel_name"]);
        }

        [Fact]
        public void productStockStoresTheGardenorTypeAndSubType()
        {
            exec("DELETE FROM excel_upload_product_stock WHERE product_code LIKE 'T9-%'");
            run("ExcelUploadProductStock", xlsx("Distribution", "product_code,product_type", "T9-S1", "ast", "T9-S2", "BOND"));
            DataTable l_rows = rows("SELECT CONCAT(product_type, '/', product_sub_type) FROM excel_upload_product_stock WHERE product_code LIKE 'T9-%' ORDER BY product_code");
            // Ordered by product_code: the type ast is stored as PD with sub type AW007, while
            // BOND is stored as BOND for both.
            Assert.Equal("PD/AW007 BOND/BOND", string.Join(" ", l_rows.Rows.Cast<DataRow>().Select(r => r[0])));
        }

        [Fact]
        public void productTradeTicketReadsTheProfilesFileOfTheRunDate()
        {
            exec("DELETE FROM csv_upload_product_trade_ticket WHERE ticket_no LIKE 'T9-%'");
            // The job is given ignored.xlsx but reads ProductTradeTicket_20260302.xlsx from
            // from_path, named from the run date; this setting is not put back afterwards.
            setProfile("ExcelUploadProductTradeTicket", "from_path", Path.GetTempPath());
            File.Copy(xlsx("Sheet1", "ticket_no,product_code,qty", "T9-TT1", "P1", 100), Path.Combine(Path.GetTempPath(), "ProductTradeTicket_20260302.xlsx"), true);
            run("ExcelUploadProductTradeTicket", "ignored.xlsx");
            Assert.Single(rows("SELECT * FROM csv_upload_product_trade_ticket WHERE ticket_no = 'T9-TT1'").Rows);
        }

        [Fact]
        public void portfolioQueuesEachNonZeroHoldingWithTheProfilesTradingGroup()
        {
            exec("DELETE FROM process_queue WHERE row_data LIKE '%T9-A1%'");
            // REPLACE INTO puts in the product and group, whose name and asset class are expected
            // in the queued text.
            exec("REPLACE INTO product (product_id, product_code, product_name, product_group, ccy) VALUES (990901, 'T9-P1', 'Stock One', 'T9-EQ', 'HKD')");
            exec("REPLACE INTO product_group VALUES ('T9-EQ', 'EQUITY')");
            // A new directory per run, with the file under an "in" folder, so earlier runs' files
            // cannot be picked up.
            string l_file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "in", "Portfolio_20260302.xlsx");
            Directory.CreateDirectory(Path.GetDirectoryName(l_file));
            // The account is written as T9:A1 and is expected to be queued as T9-A1; the second
            // holding has quantity 0, so only one row is queued.
            File.Copy(xlsx("Sheet1", "acct_code,product_code,holding_qty,cp_affiliation,cost_amt", "T9:A1", "T9-P1", 100, "X", 5, "T9:A1", "T9-P1", 0, "X", 5), l_file);
            run("ExcelUploadPortfolio", l_file);
            DataTable l_queued = rows("SELECT row_data FROM process_queue WHERE row_data LIKE '%T9-A1%'");
            Assert.Single(l_queued.Rows);
            // tg_code, acct_centre_code and disp are not in the sheet; they come from the
            // profile's trading group.
            foreach (string l_part in new[] { "acct_code=T9-A1,", "cp_affiliation=X,", "settlement_date=[^,]*2026", "tg_code=TG01,acct_centre_code=AC01,", "disp=Account Centre 01,", "ast_class=EQUITY,", "name=Stock One" })
                Assert.Matches(l_part, l_queued.Rows[0][0].ToString());
        }

        [Fact]
        public void cashPositionOfTheVicCustodianReadsOnlyItsNamedSheet()
        {
            exec("DELETE FROM excel_upload_cash_position WHERE acct_code LIKE 'T9-%'");
            // With custodian VIC, only the sheet named "Ast-Level (Weight by Ast)" is read, so the
            // Sheet1 file stores nothing; BOS is put back even if a run throws.
            setProfile("ExcelUploadCashPosition", "custodian_code", "VIC");
            try
            {
                run("ExcelUploadCashPosition", xlsx("Sheet1", "acct_code,ccy", "T9-V1", "HKD"));
                run("ExcelUploadCashPosition", xlsx("Ast-Level (Weight by Ast)", "acct_code,ccy", "T9-V2", "HKD"));
            }
            finally { setProfile("ExcelUploadCashPosition", "custodian_code", "BOS"); }
            // Single fails if both accounts or neither were stored.
            Assert.Equal("T9-V2", rows("SELECT acct_code FROM excel_upload_cash_position WHERE acct_code LIKE 'T9-%'").Rows.Cast<DataRow>().Single()[0]);
        }

        [Fact]
        public void clientAccGartevoBosSmsStoresEachPhoneWithItsTypesDescription()
        {
            exec("DELETE FROM excel_upload_clientacc WHERE client_code LIKE 'T9-%'");
            string l_file = xlsx("Sheet1", "client_code,phone_type", "T9-SMS1", "M", "T9-SMS2", "Z");
            // The profile Name picks this layout; it is set back to MELBETRA BOS in finally so
            // later runs of the job are not affected.
            setProfile("ExcelUploadClientAcc", "Name", "GARTEVO BOS SMS");
            try { run("ExcelUploadClientAcc", l_file); }
            finally { setProfile("ExcelUploadClientAcc", "Name", "MELBETRA BOS"); }
            DataTable l_rows = rows("SELECT contact_desc FROM excel_upload_clientacc WHERE client_code LIKE 'T9-SMS%' ORDER BY client_code");
            // Type M is stored as Mobile; Z has no description and is stored as Z.
            Assert.Equal("Mobile Z", string.Join(" ", l_rows.Rows.Cast<DataRow>().Select(r => r[0])));
        }
    }
}
