/*
 * Runs each export for one fixed business day D and checks what it writes. Setup goes through
 * rows, which clears a table's rows keyed with the T12 prefix and inserts new ones with @p0 bound
 * to D and @p1 to the day after. This lets each test plant one row the job must write and one it
 * must skip. runFile hands the job a temp path and returns it; run reads that file as text, and
 * sheet reads one Excel sheet from it and filters the rows.
 */
using System;
using System.Data;
using System.IO;
using lib.common;
using Xunit;
using static tests.FoundationJobTests;

namespace tests
{
    /// <summary>Fund, fee, IPO, stock-master, intraday, margin-ratio, stock-transaction and notification exports.</summary>
    public class FundFeeIpoExportJobTests
    {
        static readonly DateTime D = new DateTime(2026, 3, 2);

        static string runFile(string a_job, string a_ext = ".txt")
        {
            string l_file = tempFile(a_ext);
            examples.RunInterface.run(a_job, l_file, D);
            return l_file;
        }

        static string run(string a_job) { return File.ReadAllText(runFile(a_job)); }

        static DataRow[] sheet(string a_job, string a_sheet, string a_filter)
        {
            // a_filter uses DataTable.Select syntax, such as ae_code LIKE 'T12%', against the
            // sheet's header names.
            return new SpreadsheetReader { Path = runFile(a_job, ".xlsx"), sheetName = a_sheet }.readExcelFile().Select(a_filter);
        }

        /// <summary>Deletes the T12 rows of the table, then inserts the rows (@p0 = D, @p1 = the day after).</summary>
        static void rows(string a_table, string a_key, string a_values, string a_columns = "")
        {
            // Table and key names are concatenated into the SQL while values stay bound;
            // a_columns, when given, must start with a space and carry its own parentheses.
            exec("DELETE FROM " + a_table + " WHERE " + a_key + " LIKE 'T12%'");
            // D and the next day are bound on every call, even when a_values uses only one of them
            // or neither.
            exec("INSERT INTO " + a_table + a_columns + " VALUES " + a_values, D, D.AddDays(1));
        }

        static void apps()
        {
            const string c_app = " (ipo_id, app_no, app_date, client_code, id_type, id_number, id_country, qty, amount)";
            // Three applications fall on D and T12-A4 on the next day, which every application
            // export must leave out.
            rows("APP", "app_no", "('I9', 'T12-A1', @p0, 'C1', 'HKID', 'A1234567', NULL, 1000, 10000.5), ('I9', 'T12-A2', @p0, 'C2', 'PASSPORT', 'P99', 'US', 2, 20),"
                + " ('I9', 'T12-A4', @p1, 'C4', 'HKID', 'B1', NULL, 1, 1)", c_app);
            // The denied-applications table takes the same column list, and T12-A3 reaches the
            // export only through it.
            rows("APPDNY", "app_no", "('I9', 'T12-A3', @p0, 'C3', 'BR', '12345678', NULL, 5, 50)", c_app);
        }

        [Fact]
        public void exportEipoAPPWritesTheDaysAppliedAndDeniedFixedWidthWithExportIds()
        {
            apps();
            string l_text = run("ExportEipoAPP");
            // Fixed width: fields are padded with spaces, each id type becomes a digit (HKID 1,
            // PASSPORT 3, BR 6), a passport number is prefixed by its country, and 10000.5 is
            // written as 10000.50.
            Assert.Contains("I9        T12-A1      C1          1 A1234567              1000        10000.50        \r\n", l_text);
            Assert.Contains("T12-A2      C2          3 USP99 ", l_text);
            Assert.Contains("T12-A3      C3          6 1234", l_text);
            Assert.DoesNotContain("T12-A4", l_text);
        }

        [Fact]
        public void iasiaIPOExportWritesTheDaysApplications()
        {
            apps();
            string l_text = run("IASIAIPOExport");
            Assert.Contains("I9,T12-A2,C2,PASSPORT,P99,US,2,20.00", l_text);
            Assert.DoesNotContain("T12-A4", l_text);
        }

        [Fact]
        public void exportExchangeFeeRateWritesTheRatesInForceToItsFolderAndReturnsThem()
        {
            // Three rates for one exchange and currency: an older one, a later one and one taking
            // effect after D. Only the later one is in force on D, so both the superseded rate and
            // the future rate must be absent.
            rows("exchange_fee_rate", "exchg_code", "('T12E', 'HKD', '2020-01-01', 'old', '', ''), ('T12E', 'HKD', '2021-01-01', 'new', '', ''), ('T12E', 'HKD', '2026-06-01', 'after the day', '', '')");
            string l_name = "T12-" + Guid.NewGuid().ToString("N") + "-<DATE>.csv";
            // The name holds a <DATE> placeholder. The job writes to /tmp with the placeholder
            // replaced by D as yyyyMMdd, and the same text at the name as given, relative to the
            // working directory, which the test then deletes.
            examples.RunInterface.run("ExportExchangeFeeRate", l_name, D);
            string l_text = File.ReadAllText("/tmp/" + l_name.Replace("<DATE>", "20260302"));
            Assert.Equal(l_text, File.ReadAllText(l_name));
            File.Delete(l_name);
            Assert.Contains("T12E|HKD|2021-01-01|new||", l_text);
            Assert.DoesNotContain("T12E|HKD|2020", l_text);
        }

        [Fact]
        public void exportGLHTECWritesOneLineATierAndDropsALeadingLineBreak()
        {
            // INSERT IGNORE skips days already in the calendar, so reruns can add the next seven
            // days without duplicate-key failures.
            for (int i = 1; i <= 7; i++) exec("INSERT IGNORE INTO ref_calendar VALUES (@p0)", DateTime.Today.AddDays(i));
            // The tier text opens with a line break, yet exactly two T12G lines are expected, so
            // the empty first piece must produce no line.
            rows("exchange_fee_rate", "exchg_code", "('T12G', 'HKD', '2020-01-01', '\r\n<=100:\r\n<=200:', 'T1:0.1\r\nT2:0.2\r\n', 'T1:1\r\nT2:1\r\n')");
            string[] l_lines = Array.FindAll(run("ExportGLHTEC").Split('\n'), l => l.Contains("T12G") || l.StartsWith("T2"));
            Assert.Equal(new[] { "T12G001HKD100\r", "T12G001HKD2000.1\r" }, l_lines);
        }

        [Fact]
        public void exportFundOrderWritesTheDaysOrders()
        {
            rows("fund_order", "order_no", "('T12-F1', @p0, 'C1', 'FA', 'B', 10.5, 1000, 'DONE'), ('T12-F2', @p1, 'C1', 'FA', 'S', 1, 1, 'DONE')");
            string l_text = run("ExportFundOrder");
            // The price keeps four decimals and the amount two: 10.5 gives 10.5000, and 1000 gives
            // 1000.00.
            Assert.Contains("T12-F1,2026-03-02,C1,FA,B,10.5000,1000.00,DONE", l_text);
            Assert.DoesNotContain("T12-F2", l_text);
        }

        [Fact]
        public void exportFundTradeXMLWritesEachTradeAndLeavesOutZeroCharges()
        {
            exec("DELETE FROM fund_trade WHERE MessageId LIKE 'T12%'");
            exec("INSERT INTO fund_trade (MessageId, SecurityReference, ExternalReferenceType, TradeDate, TradeCurrency, SettlementDate, SUFEE)"
                + " VALUES ('T12-M1', 'LU01', 'ISIN', @p0, 'USD', @p1, 2.5)", D, D.AddDays(3));
            string l_text = run("ExportFundTradeXML");
            Assert.Contains("<MessageId>T12-M1</MessageId>", l_text);
            Assert.Contains("<SecurityReference ExternalReferenceType=\"ISIN\">LU01</SecurityReference>", l_text);
            Assert.Contains("<ChargeCode>SUFEE</ChargeCode>", l_text);
            // Only SUFEE is set on the trade, so that charge is written and no ADCOM charge
            // appears.
            Assert.DoesNotContain("ADCOM", l_text);
        }

        [Fact]
        public void exportReleaseHoldUnitWritesTheUnitsReleasedByToday()
        {
            exec("DELETE FROM release_hold_unit WHERE client_id LIKE 'T12%'");
            // Release dates are relative to today rather than D; the row due five days from now
            // must stay out, and 100 is written with four decimals.
            exec("INSERT INTO release_hold_unit VALUES ('T12-U1', '0005', 100, @p0), ('T12-U2', '0005', 7, @p1)", DateTime.Today, DateTime.Today.AddDays(5));
            string l_text = run("ExportReleaseHoldUnit");
            Assert.Contains("T12-U1,0005,100.0000", l_text);
            Assert.DoesNotContain("T12-U2", l_text);
        }

        [Fact]
        public void excelExportIPOAERebateWritesTheDaysRebates()
        {
            rows("ipo_ae_rebate", "ae_code", "(@p0, 'I9', 'T12-AE', 'C1', 1000, 10000, 12.5), (@p1, 'I9', 'T12-AE2', 'C1', 1, 1, 1)");
            // Assert.Single needs exactly one T12 row on the sheet, so the next-day rebate must be
            // missing.
            Assert.Equal(12.5, Assert.Single(sheet("ExcelExportIPOAERebate", "IPO AE Rebate", "ae_code LIKE 'T12%'"))["rebate_amount"]);
        }

        [Fact]
        public void excelStockMasterExportCYRERIOWritesTheProducts()
        {
            exec("DELETE FROM product WHERE product_id = 912");
            exec("INSERT INTO product (product_id, product_code, isin_code) VALUES (912, 'T12-P', 'HK0000000912')");
            Assert.Equal("HK0000000912", Assert.Single(sheet("ExcelStockMasterExportCYRERIO", "Stock Master", "product_code = 'T12-P'"))["isin_code"]);
        }

        [Fact]
        public void intraDayTradeExportWritesTheDaysTrades()
        {
            exec("DELETE FROM trade_execution WHERE product_code LIKE 'T12%'");
            exec("INSERT INTO trade_execution (transact_date, transact_type, product_code, amount, client_code) VALUES (@p0, 'B', 'T12-1', 100, 'C1'), (@p1, 'S', 'T12-2', 1, 'C1')", D, D.AddDays(1));
            string l_text = run("IntraDayTradeExport");
            // The two empty fields between the amount and the client code are part of the expected
            // line.
            Assert.Contains("2026-03-02,B,T12-1,100,,,C1,", l_text);
            Assert.DoesNotContain("T12-2", l_text);
        }

        [Fact]
        public void marginRatioExportWritesTheDaysRatios()
        {
            rows("margin_ratio", "product_code", "(@p0, 'T12-1', 0.5), (@p1, 'T12-2', 0.6)");
            string l_text = run("MarginRatioExport");
            Assert.Contains("T12-1,0.5000", l_text);
            Assert.DoesNotContain("T12-2", l_text);
        }

        [Fact]
        public void exportStockTransSummaryRewritesTheFileWithItsLines()
        {
            string l_file = tempFile(".csv");
            // The input starts with a byte-order mark and mixes \r\n with \n endings; after the
            // job rewrites the file in place, exactly these two lines must remain.
            File.WriteAllText(l_file, "\uFEFF0005,B,100\r\n0700,S,5\n");
            examples.RunInterface.run("ExportStockTransSummary", l_file, D);
            Assert.Equal(new[] { "0005,B,100", "0700,S,5" }, File.ReadAllLines(l_file));
        }

        [Fact]
        public void exportStatementNotificationsQUASATIXWritesEachNotificationFromItsTemplate()
        {
            rows("statement_notification", "client_code", "(@p0, 'T12-C1', 'T12', 'EN', 'D', 'EMAIL', 'c1@x.com'), (@p0, 'T12-C2', 'T12', 'KH', 'D', 'SMS', '85291234567')");
            rows("statement_notification_template", "site_id", "('EN', 'T12', 'EMAILD', 'Dear {client_code}'), ('KH', 'T12', 'SMSD', '{client_code}: ready')");
            // l_set points the job's profile at an XML template file. The same statement with
            // DBNull, run in finally, clears it again, so later runs fall back to the stored
            // templates even if the second run throws.
            string l_config = tempFile(".xml"), l_set = "UPDATE Params_UploadExportFile SET PARAMETER_CODE1 = @p0 WHERE interface_id = 'ExportStatementNotificationsQUASATIX'";
            File.WriteAllText(l_config, "<QuasatixEmailTemplateConfig><TemplateList><Template><TemplateCode>EMAILD</TemplateCode>"
                + "<TemplateContent>Hello {client_code}</TemplateContent></Template></TemplateList></QuasatixEmailTemplateConfig>");
            string l_stored = run("ExportStatementNotificationsQUASATIX"), l_configured;
            try { exec(l_set, l_config); l_configured = run("ExportStatementNotificationsQUASATIX"); }
            finally { exec(l_set, DBNull.Value); }
            // Each line has ten digits, then the channel right-aligned in five characters, then
            // the address padded to 100: an 8-character address takes 92 spaces and an
            // 11-character number 89. The template follows language, site and channel plus
            // frequency, so EMAIL with D selects EMAILD.
            Assert.Matches("[0-9]{10}EMAILc1@x.com {92}Dear T12-C1\n", l_stored);
            Assert.Matches("[0-9]{10}  SMS85291234567 {89}T12-C2: ready\n", l_stored);
            // With the XML file set, its EMAILD content replaces the stored one in the email line.
            Assert.Contains("EMAILc1@x.com" + new string(' ', 92) + "Hello T12-C1\n", l_configured);
        }

        [Fact]
        public void sharpPointExportBackToFrontWritesEachAccountsPositionsFixedLength()
        {
            rows("sharppoint_back_to_front", "acc_no", "(@p0, 'T12B', '0005', 50), (@p0, 'T12A', '0700', 200), (@p0, 'T12A', '0005', 100), (@p1, 'T12A', '0001', 1)");
            string l_text = run("SharpPointExportBackToFront");
            // Lines are ordered by account and then product, so T12A precedes T12B although
            // inserted later; each line ends with CRLF, and the next-day row is left out.
            Assert.Contains("T12A      0005            100.0000          \r\nT12A      0700            200.0000          \r\nT12B      0005", l_text);
            Assert.DoesNotContain("0001", l_text);
        }
    }
}
