/*
 * Checks the CSV exports with one theory and three facts. The theory runs eight table exports,
 * each with its own delete, insert, header and expected line. The facts cover a cash-move export
 * filtered by run date and a client export that skips accounts without a bank sub-account. The
 * export helper runs a job by interface id into a temporary file and returns its text.
 */
using System;
using System.IO;
using Xunit;
using static tests.FoundationJobTests;

namespace tests
{
    /// <summary>The CSV exports of CaccTradeUpload.cs, run as the back office runs them.</summary>
    public class CaccTradeExportJobTests
    {
        private static string export(string a_interfaceId, DateTime a_date)
        {
            string l_file = tempFile(".csv");
            examples.RunInterface.run(a_interfaceId, l_file, a_date);
            return File.ReadAllText(l_file);
        }

        /// <summary>Each of these writes every row of its table, under a header line.</summary>
        [Theory]
        [InlineData("CSVStockMasterExportSCN", "DELETE FROM product WHERE product_code LIKE 'T8-%'",
            "INSERT INTO product (product_id, product_code, product_name, isin_code, product_group, ccy) VALUES (78000001, 'T8-P1', 'T8 STOCK', 'HK0000000781', 'STOCK', 'HKD')",
            "product_id,product_code,product_name,isin_code,product_group,ccy", "78000001,T8-P1,T8 STOCK,HK0000000781,STOCK,HKD")]
        [InlineData("CSVTradeExecution8Sec", "DELETE FROM trade_execution WHERE product_code LIKE 'T8-%'",
            "INSERT INTO trade_execution (transact_date, transact_type, product_code, amount, gross_amt, net_amt, client_code, broker_code) VALUES ('2026-03-02', 'B', 'T8-E1', 100, 6050, 6040, 'C1', 'BRK1')",
            "transact_date,transact_type,product_code,amount,gross_amt,net_amt,client_code,broker_code", "2026-03-02,B,T8-E1,100,6050,6040,C1,BRK1")]
        [InlineData("CSVStockBalanceExportIXTENIA", "DELETE FROM client_product_position WHERE client_code LIKE 'T8-%'",
            "INSERT INTO client_product_position (client_code, product_code, ccy, qty, market_value) VALUES ('T8-C1', '00005', 'HKD', 400, 24100)",
            "client_code,product_code,ccy,qty,market_value", "T8-C1,00005,HKD,400,24100.00")]
        [InlineData("CSVStockBalanceExport8Sec", "DELETE FROM client_product_position WHERE client_code LIKE 'T8-%'",
            "INSERT INTO client_product_position (client_code, product_code, ccy, qty, market_value) VALUES ('T8-C2', '00700', 'HKD', 100, 40000)",
            "client_code,product_code,ccy,qty,market_value", "T8-C2,00700,HKD,100,40000.00")]
        [InlineData("CSVTradingCalExport8Sec", "DELETE FROM ref_calendar WHERE date_of_day = '2031-07-08'",
            "INSERT INTO ref_calendar (date_of_day) VALUES ('2031-07-08')", "date_of_day", "2031-07-08")]
        [InlineData("CSVCorpActionExport8Sec", "DELETE FROM ref_us_corp_action_labor WHERE act_symbol LIKE 'T8-%'",
            "INSERT INTO ref_us_corp_action_labor (act_symbol, issue_name, event_type, ex_date, record_date, payment_date) VALUES ('T8-AAPL', 'Apple Inc', 'DIV', '20260305', '20260306', '20260315')",
            "act_symbol,issue_name,event_type,ex_date,record_date,payment_date", "T8-AAPL,Apple Inc,DIV,20260305,20260306,20260315")]
        [InlineData("CSVFxRateExport8Sec", "DELETE FROM fx_rate WHERE ccy = 'T8X'",
            "INSERT INTO fx_rate (ccy, rate) VALUES ('T8X', 7.8)", "ccy,rate", "T8X,7.80000000")]
        [InlineData("CSVCashBalanceExport8Sec", "DELETE FROM client_cash_balance WHERE client_code LIKE 'T8-%'",
            "INSERT INTO client_cash_balance (client_code, ccy, balance) VALUES ('T8-C1', 'USD', 12.5)", "client_code,ccy,balance", "T8-C1,USD,12.50")]
        public void exportWritesTheRowsOfItsTable(string a_interfaceId, string a_delete, string a_insert, string a_header, string a_line)
        {
            // Clearing the test rows first lets the insert start from a table without leftovers of
            // an earlier run.
            exec(a_delete);
            exec(a_insert);
            string l_text = export(a_interfaceId, new DateTime(2026, 3, 2));
            Assert.StartsWith(a_header + "\r\n", l_text);
            // The expected line is wrapped in CRLF so it must be a whole line. The data shows
            // formats set per column: market_value 24100 becomes 24100.00, rate 7.8 becomes
            // 7.80000000, balance 12.5 becomes 12.50, and qty 400 stays 400.
            Assert.Contains("\r\n" + a_line + "\r\n", l_text);
        }

        [Fact]
        public void exportTransCaccCashCTPWritesTheCashMovesOfTheRunDate()
        {
            exec("DELETE FROM cacc_cash_move WHERE ref_no LIKE 'T8-%'");
            // T8-M2 is dated the day after the run date, so it must not be exported.
            exec("INSERT INTO cacc_cash_move VALUES ('2026-03-02', 'T8-M1', 'A1', 'HKD', 'D', 100, 'OK'), ('2026-03-03', 'T8-M2', 'A1', 'HKD', 'C', 5, 'OK')");
            string l_text = export("ExportTransCaccCashCTP", new DateTime(2026, 3, 2));
            Assert.Contains("2026-03-02,T8-M1,A1,HKD,D,100.00,OK", l_text);
            Assert.DoesNotContain("T8-M2", l_text);
        }

        [Fact]
        public void newBankSubAccClientExportWritesTheAccountsThatHaveABankSubAccount()
        {
            exec("DELETE FROM Client_account WHERE client_code LIKE 'T8-%'");
            exec("INSERT INTO Client_account (client_code, control_acct_no, sub_acct_no) VALUES ('T8-C1', 'CTL1', 'SUB1'), ('T8-C2', 'CTL1', NULL)");
            string l_text = export("NewBankSubAccClientExport", DateTime.Today);
            Assert.Contains("T8-C1,CTL1,SUB1", l_text);
            // T8-C2 has a NULL sub_acct_no, so it is left out.
            Assert.DoesNotContain("T8-C2", l_text);
        }
    }
}
