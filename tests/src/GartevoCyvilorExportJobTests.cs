/*
 * Runs the cash, interest, trade, order, audit, report and position exports against rows for
 * client codes with the T10 prefix, and reads back what each job writes. The local download
 * shadows the imported one and returns the path instead of text, since some jobs write a zip, a
 * file read line by line, or nothing at all. cashInOut seeds a cash-in and a cash-out on the run
 * day plus a cash-in on the day after. Several tests move the run day forward so their seeded rows
 * do not share a date with other tests' rows.
 */
using System;
using System.IO;
using Xunit;
using static tests.FoundationJobTests;

namespace tests
{
    /// <summary>The GARTEVO and CYVILOR exports, client statements and reports.</summary>
    public class GartevoCyvilorExportJobTests
    {
        static readonly DateTime s_day = new DateTime(2031, 5, 6);
        const string c_trade = "trade_no, client_code, trade_date, product_code, buy_sell, qty, price, amount, ccy";

        static string download(string a_job, DateTime a_date, string a_ext = ".txt")
        {
            string l_file = tempFile(a_ext);
            examples.RunInterface.run(a_job, l_file, a_date);
            return l_file;
        }

        static void cashInOut(DateTime a_date)
        {
            // Every row on a_date is deleted whatever its prefix, so only the rows inserted here
            // reach that day's output.
            exec("DELETE FROM cash_in_out WHERE ref_no LIKE 'T10-%' OR txn_date = @p0", a_date);
            exec("INSERT INTO cash_in_out (ref_no, client_code, txn_date, in_out, ccy, amount, bank_acct_no) VALUES ('T10-CIO1', 'T10-C1', @p0, 'I', 'HKD', 1500.50, 'BK1'),"
                + " ('T10-CIO2', 'T10-C2', @p0, 'O', 'USD', 500.5, 'BK2'), ('T10-CIO3', 'T10-C1', @p1, 'I', 'HKD', 9, 'BK1')", a_date, a_date.AddDays(1));
        }

        static void positions(string a_rows)
        {
            // Replaces all of T10-C1's positions; a_rows is spliced into the SQL as literal
            // values.
            exec("DELETE FROM client_product_position WHERE client_code = 'T10-C1'");
            exec("INSERT INTO client_product_position (client_code, product_code, ccy, qty, market_value) VALUES " + a_rows);
        }

        [Fact]
        public void auditTrailListingWritesTheDaysEntries()
        {
            exec("DELETE FROM audit_trail WHERE user_code = 'T10-U'");
            exec("INSERT INTO audit_trail (audit_time, user_code, function_code, action, description) VALUES (@p0, 'T10-U', 'CLIENT', 'UPDATE', 'phone, fax'), (@p1, 'T10-U', 'CLIENT', 'ADD', 'next day')",
                s_day.AddHours(9), s_day.AddDays(1));
            string l_text = File.ReadAllText(download("ExportAuditTrailListingGARTEVO", s_day, ".csv"));
            Assert.StartsWith("audit_time,user_code,function_code,action,description\r\n", l_text);
            // The header line comes first, a description holding a comma is quoted, and the time
            // is written as yyyy-MM-dd HH:mm:ss.
            Assert.Contains("2031-05-06 09:00:00,T10-U,CLIENT,UPDATE,\"phone, fax\"", l_text);
            Assert.DoesNotContain("next day", l_text);
        }

        [Fact]
        public void cashInOutWritesFixedWidthSignedAmounts()
        {
            cashInOut(s_day);
            // Fixed width with a signed amount in hundredths, fifteen digits after the sign: the
            // in-flow 1500.50 becomes +000000000150050, and the out-flow 500.5 becomes
            // -000000000050050.
            Assert.Equal(new[] { "T10-CIO1        T10-C1    20310506IHKD+000000000150050", "T10-CIO2        T10-C2    20310506OUSD-000000000050050" },
                File.ReadAllLines(download("ExportCashInOutGARTEVO", s_day)));
        }

        [Fact]
        public void fundTransactionForGLPostingEndsWithCountAndTotal()
        {
            cashInOut(s_day.AddDays(10));
            string[] l_lines = File.ReadAllLines(download("ExportClientFundTransactionForGLPostingGARTEVO", s_day.AddDays(10)));
            // Detail lines carry a D prefix and the same signed hundredths as the cash export.
            Assert.Equal("DT10-CIO2        T10-C2    20310516USD-000000000050050", l_lines[1]);
            // The trailer counts the two run-day rows and nets them: 1500.50 - 500.50 = +1000.00;
            // the next-day row is not included.
            Assert.Equal("T000002+0000000001000.00", l_lines[2]);
        }

        [Fact]
        public void batchFilesSplitCashInFromCashOutAndZipWhenAskedForAZip()
        {
            cashInOut(s_day.AddDays(20));
            // Only the cash-in row goes to the bank-to-securities file.
            Assert.Equal(new[] { "20310526,T10-CIO1,T10-C1,BK1,HKD,1500.50" }, File.ReadAllLines(download("ExportBatchBankToSecCYVILOR", s_day.AddDays(20))));
            string l_zip = download("ExportBatchSecToBankCYVILOR", s_day.AddDays(20), ".zip");
            // Given a .zip path, the job writes a zip whose first two bytes read PK, and next to
            // it a .txt of the same name holding only the cash-out row.
            Assert.Equal("PK", File.ReadAllText(l_zip).Substring(0, 2));
            Assert.Equal(new[] { "20310526,T10-CIO2,T10-C2,BK2,USD,500.50" }, File.ReadAllLines(Path.ChangeExtension(l_zip, ".txt")));
        }

        [Fact]
        public void interestStatementWritesTheMonthToDate()
        {
            exec("DELETE FROM client_interest WHERE client_code = 'T10-C1'");
            exec("INSERT INTO client_interest (client_code, ccy, interest_date, balance, interest_rate, interest_amt) VALUES ('T10-C1', 'HKD', @p0, 10000, 0.0125, 0.34), ('T10-C1', 'HKD', @p1, 10000, 0.0125, 0.34), ('T10-C1', 'HKD', @p2, 1, 1, 1)",
                s_day, new DateTime(2031, 5, 1), new DateTime(2031, 4, 30));
            // Month to date: the rows on the first of the month and on the run day appear in date
            // order, and the previous month's last day does not. A balance of 10000 is written as
            // +000000001000000 and interest of 0.34 as +000000000000034.
            Assert.Equal(new[] { "T10-C1    HKD20310501+000000001000000000012500+000000000000034", "T10-C1    HKD20310506+000000001000000000012500+000000000000034" },
                File.ReadAllLines(download("ExportClientInterestStatementGARTEVO", s_day)));
        }

        [Fact]
        public void tradeHistoryWritesTheLast30Days()
        {
            exec("DELETE FROM client_trade WHERE trade_no LIKE 'T10-%'");
            exec("INSERT INTO client_trade (" + c_trade + ") VALUES ('T10-TR1', 'T10-C1', @p0, '0005', 'B', 400, 60.25, 24100, 'HKD'), ('T10-TR2', 'T10-C1', @p1, '0005', 'S', 1, 1, 1, 'HKD')",
                s_day.AddDays(-30), s_day.AddDays(-31));
            // A trade exactly 30 days back is kept and one 31 days back is dropped; 24100 appears
            // in hundredths as 2410000.
            Assert.Equal(new[] { "T10-C1    20310406T10-TR1         0005      B0000000004000000000602500000000002410000HKD" },
                File.ReadAllLines(download("ExportClientTradeHistoryGARTEVO", s_day)));
        }

        [Fact]
        public void clientReportsWriteTheirFourSections()
        {
            cashInOut(s_day.AddDays(30));
            positions("('T10-C1', '0005', 'HKD', 400, 24100)");
            exec("DELETE FROM client_cash_balance WHERE client_code = 'T10-C1'; DELETE FROM client WHERE client_code = 'T10-C1'");
            exec("INSERT INTO client_cash_balance (client_code, ccy, balance) VALUES ('T10-C1', 'HKD', 7.5);"
                + " INSERT INTO client (client_code, client_name, id_no, phone) VALUES ('T10-C1', 'Chan Tai Man', 'A1', '555')");
            string l_text = File.ReadAllText(download("ExportClientReportsGARTEVO", s_day.AddDays(30)));
            // The four section headings must come in this order; the first carries the run day as
            // yyyy-MM-dd, and the cash-in line follows it directly.
            Assert.Matches("^CLIENT CASH IN/OUT 2031-06-05\r?\nT10-C1\\|T10-CIO1\\|I\\|HKD\\|1500.50\r?\n(?s:.*)CLIENT PRODUCT BALANCE (?s:.*)T10-C1\\|0005\\|HKD\\|400\\|24100.00"
                + "(?s:.*)CLIENT CASH BALANCE (?s:.*)T10-C1\\|HKD\\|7.50(?s:.*)CLIENT LISTING (?s:.*)T10-C1\\|Chan Tai Man\\|A1\\|555", l_text);
        }

        [Fact]
        public void clientStatementWritesTheDaysCashAndTrades()
        {
            cashInOut(s_day.AddDays(40));
            exec("DELETE FROM client_trade WHERE trade_no LIKE 'T10-%'");
            exec("INSERT INTO client_trade (" + c_trade + ") VALUES ('T10-TR1', 'T10-C1', @p0, '0005', 'B', 400, 60.25, 24100, 'HKD')", s_day.AddDays(40));
            string l_text = File.ReadAllText(download("ExportClientStatement", s_day.AddDays(40), ".csv"));
            // The cash-in is positive and the buy negative (-24100.00), described as BUY,
            // quantity, product and the price at four decimals; the cash-out is negative too.
            Assert.Contains("T10-C1,2031-06-15,T10-CIO1,CASH IN,HKD,1500.50\r\nT10-C1,2031-06-15,T10-TR1,BUY 400 0005 @ 60.2500,HKD,-24100.00", l_text);
            Assert.Contains("T10-C2,2031-06-15,T10-CIO2,CASH OUT,USD,-500.50", l_text);
        }

        [Fact]
        public void orderExportMapsTypeAndStatus()
        {
            exec("DELETE FROM client_order WHERE order_no LIKE 'T10-%' OR order_date = @p0", s_day);
            exec("INSERT INTO client_order (order_no, client_code, order_date, product_code, buy_sell, qty, price, order_type,"
                + " hold_release_condition, last_release_condition, order_status) VALUES ('T10-O1', 'T10-C1', @p0, '0005', 'B', 400, 60.25, 'L', 'AO', 'AC', 'PARTIAL'),"
                + " ('T10-O2', 'T10-C1', @p0, '0005', 'S', 400, 61, 'L', 'AO', '', 'QUEUED'), ('T10-O3', 'T10-C1', @p0, '0005', 'S', 1, 1, 'M', '', '', 'NEW')", s_day);
            // The order type gets the last release condition appended, or the hold one when that
            // is empty: L with AC gives LAC, L with AO gives LAO, and M with neither stays M.
            // PARTIAL is written as P, NEW as O, and QUEUED stays unchanged.
            Assert.Equal(new[] { "order_no,client_code,product_code,buy_sell,qty,price,order_type,order_status", "T10-O1,T10-C1,0005,B,400,60.2500,LAC,P",
                "T10-O2,T10-C1,0005,S,400,61.0000,LAO,QUEUED", "T10-O3,T10-C1,0005,S,1,1.0000,M,O" }, File.ReadAllLines(download("ExportOrderGARTEVO", s_day, ".csv")));
        }

        [Fact]
        public void clientCashPositionCyvilorStoresYesterdaysPositionsOrWritesTheError()
        {
            positions("('T10-C1', '0005', 'HKD', 400, 24100), ('T10-C1', '0001', 'HKD', 100, 900.5)");
            // The job writes an empty file and stores a total instead: 24100 + 900.5 = 25000.5 for
            // T10-C1, under the business date one day before the run day.
            Assert.Equal("", File.ReadAllText(download("ExportClientCashPositionCyvilor", s_day)));
            Assert.Equal(25000.5m, Convert.ToDecimal(engine.qeryDataTable("SELECT amount FROM Export_ClientCashPosition WHERE buss_date = '20310505' AND client_code = 'T10-C1'").Rows[0][0]));
            object l_command = engine.getCommandInformation("Client_ProductPosition_by_Currency")["command"];
            try
            {
                // Pointing the stored command at a missing table makes the job fail, and its error
                // text lands in the output file; finally puts the original command back.
                exec("UPDATE sys_command SET command = 'SELECT * FROM T10_missing' WHERE command_name = 'Client_ProductPosition_by_Currency'");
                Assert.Contains("t10_missing", File.ReadAllText(download("ExportClientCashPositionCyvilor", s_day)).ToLower());
            }
            finally { exec("UPDATE sys_command SET command = @p0 WHERE command_name = 'Client_ProductPosition_by_Currency'", l_command); }
        }

        [Fact]
        public void clientBackDayTradeLogsItsCalendarCheck()
        {
            exec("INSERT IGNORE INTO ref_calendar (date_of_day) VALUES (@p0)", s_day);
            StringWriter l_log = new StringWriter();
            TextWriter l_error = Console.Error;
            Console.SetError(l_log);
            try
            {
                download("ExportClientBackDayTradeGARTEVO", s_day);
                // Only the first run day was added to the calendar; the second, two days earlier,
                // is expected to be logged as INVALID_CALENDAR with that date.
                download("ExportClientBackDayTradeGARTEVO", new DateTime(2031, 5, 4));
            }
            finally
            {
                // Restored in finally so that a failing run does not leave standard error captured
                // for later tests.
                Console.SetError(l_error);
            }
            string[] l_lines = l_log.ToString().Split('\n');
            Assert.Contains(l_lines, l => l.Contains("0164") && l.Contains("0 rows"));
            Assert.Contains(l_lines, l => l.Contains("0164") && l.Contains("INVALID_CALENDAR 2031-05-04"));
        }
    }
}
