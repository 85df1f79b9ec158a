/*
 * Runs back-office jobs end to end against the shared database through examples.RunInterface.run,
 * which takes a job name, a file path and a business day. Each test first deletes the rows
 * carrying its own key prefix and inserts fresh ones with exec. It then runs one job on a temp
 * file and checks the file's text, a spreadsheet read back from it, or the message the run
 * returns. The other job test classes import these static helpers with using static, so their
 * parameter naming and temp-file rules hold there too.
 */
using System;
using System.Data;
using System.IO;
using lib.common;
using lib.service;
using lib.util;
using Xunit;

namespace tests
{
    /// <summary>The jobs that were whole in the first commit, each run as the back office runs it (examples.RunInterface).</summary>
    public class FoundationJobTests
    {
        /// <summary>
        /// Looked up from the object repository on every access rather than cached, and cast to
        /// IDBEngine; every database helper here goes through it.
        /// </summary>
        internal static IDBEngine engine { get { return (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE); } }

        /// <summary>Runs SQL with values bound as @p0, @p1, ...</summary>
        internal static void exec(string a_sql, params object[] a_values)
        {
            var l_params = engine.createParameterList();
            // Names are built as p0, p1, ... in the order of a_values, so the first value binds to
            // @p0 in a_sql; with no values the list stays empty and the SQL runs as written.
            for (int i = 0; i < a_values.Length; i++) l_params.Add(engine.createParameter("p" + i, a_values[i]));
            engine.executeNonQueryStatement(a_sql, l_params);
        }

        internal static string tempFile(string a_extension)
        {
            // A GUID in N format is 32 hex digits with no dashes, so each call gives a fresh name
            // in the temp folder; the file itself is not created here.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + a_extension);
        }

        /// <summary>A temp file holding a_text.</summary>
        internal static string file(string a_extension, string a_text)
        {
            string l_file = tempFile(a_extension);
            File.WriteAllText(l_file, a_text);
            return l_file;
        }

        /// <summary>Runs the upload job a_job on a temp .csv file holding a_text, as of a_day.</summary>
        internal static string upload(string a_job, string a_text, DateTime a_day)
        {
            // Returns the run's message, which callers search for counts such as "2 rows loaded".
            return examples.RunInterface.run(a_job, file(".csv", a_text), a_day);
        }

        /// <summary>Runs the export job a_job into a temp .csv file, as of a_day, and returns what it wrote.</summary>
        internal static string download(string a_job, DateTime a_day)
        {
            string l_file = tempFile(".csv");
            // The job is expected to create the file; if nothing is written at this path, the read
            // below throws and the test fails.
            examples.RunInterface.run(a_job, l_file, a_day);
            return File.ReadAllText(l_file);
        }

        /// <summary>Queries with values bound as @p0, @p1, ...</summary>
        internal static DataTable query(string a_sql, params object[] a_values)
        {
            var l_params = engine.createParameterList();
            for (int i = 0; i < a_values.Length; i++) l_params.Add(engine.createParameter("p" + i, a_values[i]));
            return engine.qeryDataTable(a_sql, l_params);
        }

        [Fact]
        public void exportReleaseHoldFundWritesTheFundsReleasedByToday()
        {
            exec("DELETE FROM release_hold_fund WHERE client_id LIKE 'T-RHF%'");
            // One row is released today and the other five days from now, so only T-RHF1 may
            // appear; its amount keeps both decimals, 100.50.
            exec("INSERT INTO release_hold_fund VALUES (@p0, 'HKD', 100.50, @p1), (@p2, 'USD', 7, @p3)", "T-RHF1", DateTime.Today, "T-RHF2", DateTime.Today.AddDays(5));
            string l_file = tempFile(".csv");
            examples.RunInterface.run("ExportReleaseHoldFund", l_file, DateTime.Today);
            string l_text = File.ReadAllText(l_file);
            Assert.Contains("T-RHF1,HKD,100.50", l_text);
            Assert.DoesNotContain("T-RHF2", l_text);
        }

        [Fact]
        public void exportProductMatchingDetailWritesTheDaysMatches()
        {
            exec("DELETE FROM product_matching_detail WHERE product_code LIKE 'T-PMD%'");
            // One row on the run day and one the day after; the expected line starts with a pipe,
            // so a field precedes product, customer and status.
            exec("INSERT INTO product_matching_detail VALUES (@p0, 'T-PMD1', 'CUST1', 'MATCHED'), (@p1, 'T-PMD2', 'CUST1', 'MATCHED')", new DateTime(2026, 3, 2), new DateTime(2026, 3, 3));
            string l_file = tempFile(".csv");
            examples.RunInterface.run("ExportProductMatchingDetail", l_file, new DateTime(2026, 3, 2));
            string l_text = File.ReadAllText(l_file);
            Assert.Contains("|T-PMD1|CUST1|MATCHED", l_text);
            Assert.DoesNotContain("T-PMD2", l_text);
        }

        [Fact]
        public void exportBankSecuritiesFundActionWritesTheDaysActions()
        {
            exec("DELETE FROM bank_securities_fund_action WHERE ref_no LIKE 'T-BSF%'");
            // Dates here are yyyyMMdd strings rather than date values, and only the row matching
            // the run day is expected.
            exec("INSERT INTO bank_securities_fund_action VALUES ('20260302', 'T-BSF1', 'C1', 'DEP', 'HKD', 10), ('20260303', 'T-BSF2', 'C1', 'WDL', 'HKD', 5)");
            string l_file = tempFile(".csv");
            examples.RunInterface.run("ExportBankSecuritiesFundAction", l_file, new DateTime(2026, 3, 2));
            string l_text = File.ReadAllText(l_file);
            Assert.Contains("T-BSF1,C1,DEP,HKD,10", l_text);
            Assert.DoesNotContain("T-BSF2", l_text);
        }

        [Fact]
        public void exportClientDetailWritesEveryClientWhenTheProfileNamesNone()
        {
            exec("DELETE FROM client WHERE client_code LIKE 'T-CD%'");
            // Both inserted clients are expected as pipe-separated lines, so the run covers every
            // client rather than a listed few.
            exec("INSERT INTO client (client_code, client_name, id_no, phone) VALUES ('T-CD1', 'Chan Tai Man', 'A123', '555'), ('T-CD2', 'Lee Siu Ming', 'B456', '666')");
            string l_file = tempFile(".csv");
            examples.RunInterface.run("ExportClientDetail", l_file, DateTime.Today);
            string l_text = File.ReadAllText(l_file);
            Assert.Contains("T-CD1|Chan Tai Man|A123|555", l_text);
            Assert.Contains("T-CD2|Lee Siu Ming", l_text);
        }

        [Fact]
        public void excelExportAutoMatchedTradesWritesTomorrowsMatchedOrders()
        {
            // The leading wildcard also clears ST-AMT3, whose number does not start with T.
            exec("DELETE FROM VISION_ORDER_IMPORT WHERE client_order_no LIKE '%T-AMT%'");
            string l_tomorrow = DateTime.Today.AddDays(1).ToString("yyyyMMdd");
            // Each row differs from T-AMT1 in one column: T-AMT2 has an empty transcode, ST-AMT3
            // an S before its number, and T-AMT4 a creation time five days back. Only T-AMT1 is
            // expected, so each of these differences keeps its row out.
            exec("INSERT INTO VISION_ORDER_IMPORT (client_order_no, transcode, TransStatus, settle_date, create_time) VALUES "
                + "('T-AMT1', 'B', '', @p0, NOW()), ('T-AMT2', '', '', @p0, NOW()), ('ST-AMT3', 'B', '', @p0, NOW()), ('T-AMT4', 'B', '', @p0, @p1)",
                l_tomorrow, DateTime.Now.AddDays(-5));
            string l_file = tempFile(".xlsx");
            examples.RunInterface.run("ExcelExportAutoMatchedTrades", l_file, DateTime.Today);
            // Reads the written workbook back into a DataTable so that its rows can be filtered
            // with DataTable.Select.
            DataTable l_sheet = new SpreadsheetReader { Path = l_file, sheetName = "Sheet 1" }.readExcelFile();
            Assert.Single(l_sheet.Select("client_order_no LIKE '%T-AMT%'"));
            Assert.Equal("T-AMT1", l_sheet.Select("client_order_no LIKE '%T-AMT%'")[0]["client_order_no"]);
        }

        [Fact]
        public void uploadBondProductAddsARowForEachSheetRowFromRow20ButTheLeftOutOnes()
        {
            DataTable l_sheet = new DataTable();
            foreach (string l_name in new[] { "Security No", "Khmer Security No", "Coupon" }) l_sheet.Columns.Add(l_name);
            // Eighteen filler rows after the header row put B001 on sheet row 20, the first row
            // the upload reads.
            for (int i = 2; i < 20; i++) l_sheet.Rows.Add("ignored", "", "");
            l_sheet.Rows.Add("B001", "KH001", "5.5");
            l_sheet.Rows.Add("B002", "KH002", "6");
            l_sheet.Rows.Add("B003", "c", "7");   // marked C: left out
            l_sheet.Rows.Add("", "KH004", "8");   // no security number: left out
            string l_file = tempFile(".xlsx");
            ExcelExportUtil.exportExcelFile(l_sheet, l_file, "Bonds");
            // Of the four rows from row 20 on, the marked row and the one without a number drop
            // out, leaving 2.
            Assert.Contains("2 rows in the profile", examples.RunInterface.run("UploadBondProduct", l_file, DateTime.Today));
        }
    }
}
