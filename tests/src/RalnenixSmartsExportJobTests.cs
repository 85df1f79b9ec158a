/*
 * Checks the trade, order and margin-account exports. Each test inserts a few T13 rows, calls
 * download() for the job on s_day, and searches the returned text. trades() seeds two trades on
 * s_day and one on the next day, so each trade export can show it keeps only s_day's rows.
 */
using System;
using Xunit;
using static tests.FoundationJobTests;

namespace tests
{
    /// <summary>The RALNENIX and SMARTS exports.</summary>
    public class RalnenixSmartsExportJobTests
    {
        private static readonly DateTime s_day = new DateTime(2026, 3, 2);

        /// <summary>Three trades: two of s_day (markets HK and US), one of the next day.</summary>
        private static void trades()
        {
            exec("DELETE FROM client_trade WHERE trade_no LIKE 'T13-%'");
            // @p0 and @p1 receive s_day and the next day. T13-3, on the next day, is the row every
            // trade test expects left out.
            exec("INSERT INTO client_trade (trade_no, client_code, trade_date, product_code, buy_sell, qty, price, amount, ccy, market) VALUES "
                + "('T13-1', 'C1', @p0, '700', 'B', 100, 350.2, 35020, 'HKD', 'HK'), ('T13-2', 'C1', @p0, 'AAPL', 'S', 10, 200, 2000, 'USD', 'US'), "
                + "('T13-3', 'C2', @p1, '5', 'B', 400, 60, 24000, 'HKD', 'HK')", s_day, s_day.AddDays(1));
        }

        [Fact]
        public void ralnenixTradesExportWritesTheDaysTrades()
        {
            trades();
            string l_text = download("RALNENIXTradesExport", s_day);
            // The header ends with CRLF. Prices are expected with four decimals and amounts with
            // two: 350.2 as 350.2000, 35020 as 35020.00.
            Assert.StartsWith("trade_no,trade_date,market,client_code,product_code,buy_sell,qty,price,amount,ccy\r\n", l_text);
            Assert.Contains("T13-1,2026-03-02,HK,C1,700,B,100,350.2000,35020.00,HKD", l_text);
            Assert.Contains("T13-2,2026-03-02,US,C1,AAPL,S,10,200.0000,2000.00,USD", l_text);
            Assert.DoesNotContain("T13-3", l_text);
        }

        [Fact]
        public void ralnenixTradesExcludeMarketsExportLeavesOutTheProfilesMarkets()
        {
            trades();
            string l_text = download("RALNENIXTradesExcludeMarketsExport", s_day);
            Assert.Contains("T13-1,2026-03-02,HK,C1,700", l_text);
            // The profile's excluded markets are expected to include US, so only the day's HK
            // trade remains.
            Assert.DoesNotContain("T13-2", l_text);
            Assert.DoesNotContain("T13-3", l_text);
        }

        [Fact]
        public void ralnenixBloombergExportWritesTheExportDatesTradesInItsProfilesLayout()
        {
            trades();
            string l_text = download("RALNENIXBloombergExport", s_day);
            // The same fields as the CSV export, separated by '|'.
            Assert.StartsWith("trade_no|trade_date|market|", l_text);
            Assert.Contains("T13-2|2026-03-02|US|C1|AAPL|S|10|200.0000|2000.00|USD", l_text);
            Assert.DoesNotContain("T13-3", l_text);
        }

        [Fact]
        public void smartsTradesExportWritesTheDaysTrades()
        {
            trades();
            string l_text = download("SMARTSTradesExport", s_day);
            Assert.Contains("T13-1,2026-03-02,HK,C1,700,B,100,350.2000,35020.00,HKD", l_text);
            Assert.Contains("T13-2,2026-03-02,US", l_text);
            Assert.DoesNotContain("T13-3", l_text);
        }

        [Fact]
        public void ralnenixOrdersExportWritesTheDaysOrders()
        {
            exec("DELETE FROM client_order WHERE order_no LIKE 'T13-%'");
            exec("INSERT INTO client_order (order_no, client_code, order_date, product_code, buy_sell, qty, price, order_type, order_status) VALUES "
                + "('T13-O1', 'C1', @p0, '700', 'B', 100, 350, 'LIMIT', 'FILLED'), ('T13-O2', 'C1', @p1, '5', 'S', 400, 61, 'LIMIT', 'QUEUED')", s_day, s_day.AddDays(1));
            string l_text = download("RALNENIXOrdersExport", s_day);
            Assert.StartsWith("order_no,order_date,client_code,product_code,buy_sell,qty,price,order_type,order_status\r\n", l_text);
            Assert.Contains("T13-O1,2026-03-02,C1,700,B,100,350.0000,LIMIT,FILLED", l_text);
            Assert.DoesNotContain("T13-O2", l_text);
        }

        [Fact]
        public void ralnenixMarginAcExportWritesTheMarginAccounts()
        {
            exec("DELETE FROM margin_account WHERE acct_no LIKE 'T13-%'");
            // No column list is given, so the five values follow the table's own column order.
            exec("INSERT INTO margin_account VALUES ('T13-M1', 'C1', 'Chan Tai Man', 'HKD', 500000), ('T13-M2', 'C2', 'Lee, Siu Ming', 'USD', NULL)");
            string l_text = download("RALNENIXMarginAcExport", s_day);
            Assert.StartsWith("acct_no,client_code,acct_name,ccy,credit_limit\r\n", l_text);
            Assert.Contains("T13-M1,C1,Chan Tai Man,HKD,500000.00\r\n", l_text);
            // The name holding a comma is expected in double quotes, and the NULL credit limit as
            // an empty last field.
            Assert.Contains("T13-M2,C2,\"Lee, Siu Ming\",USD,\r\n", l_text);
        }
    }
}
