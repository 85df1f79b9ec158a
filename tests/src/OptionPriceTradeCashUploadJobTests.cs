/*
 * Checks upload jobs end to end against the database. Each test deletes its own T14- or
 * T1-prefixed rows, writes a small input file, runs the job on the fixed day 2026-03-02, then
 * reads the stored rows back. rows() flattens a query result into one string, so a single expected
 * value covers several columns and rows. setProfile() changes one column of a job's shared profile
 * row to pick another file layout. Tests that change it put the default back in a finally block,
 * because every later run reads the same row.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;
using static tests.FoundationJobTests;

namespace tests
{
    /// <summary>Option, price, holding, trade, currency and cash uploads, run as the back office runs them.</summary>
    public class OptionPriceTradeCashUploadJobTests
    {
        /// <summary>
        /// Returns the runner's message text, which some tests check, such as "2 rows loaded".
        /// </summary>
        static string run(string a_job, string a_text, string a_ext = ".csv")
        {
            string l_file = tempFile(a_ext);
            File.WriteAllText(l_file, a_text);
            // The run date is fixed, so a layout with no date column stores this day: the AASTOCK
            // case expects 2026-03-02.
            return examples.RunInterface.run(a_job, l_file, new DateTime(2026, 3, 2));
        }

        /// <summary>The query's rows: cells joined by '|', rows by ' '.</summary>
        static string rows(string a_sql)
        {
            // Cells are joined through their ToString, so a NULL column (DBNull) shows as an empty
            // cell, as in "T1V|Short Dollar|".
            return string.Join(" ", engine.qeryDataTable(a_sql).Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
        }

        static void setProfile(string a_job, string a_column, object a_value)
        {
            // a_value and a_job are bound as @p0 and @p1, but a_column goes into the SQL text
            // itself, so it must be a real column of Params_UploadExportFile.
            exec("UPDATE Params_UploadExportFile SET " + a_column + " = @p0 WHERE interface_id = @p1", a_value, a_job);
        }

        [Fact]
        public void assignmentSummaryAndCapitalAdjustmentStoreTheirCsvRows()
        {
            exec("DELETE FROM assignment_summary WHERE acct_no LIKE 'T14-%'");
            exec("DELETE FROM capital_adjustment WHERE class_code LIKE 'T14-%'");
            run("AssignmentSummary", "acct_no,series_code,assigned_qty\nT14-A1,HSI26000C6,5\n");
            // The file's headers differ from the table's columns: class is expected in class_code,
            // type in event_type and factor in adjust_factor.
            run("CapitalAdjustment", "class,date,type,factor\nT14-K1,20260302,SPLIT,0.5\n");
            // The expected text carries the decimal places read back from each column: quantity 5
            // appears as 5.0000 and factor 0.5 as 0.50000000.
            Assert.Equal("T14-A1|HSI26000C6|5.0000", rows("SELECT acct_no, series_code, assigned_qty FROM assignment_summary WHERE acct_no LIKE 'T14-%'"));
            Assert.Equal("T14-K1|SPLIT|0.50000000", rows("SELECT class_code, event_type, adjust_factor FROM capital_adjustment WHERE class_code LIKE 'T14-%'"));
        }

        [Fact]
        public void autoExerciseSplitsTheTp013RecordsIntoPricesAndSeries()
        {
            exec("DELETE FROM closing_price WHERE product_code = 'T14-U1'");
            exec("DELETE FROM exercise_series WHERE series_code = 'T14-S1'");
            // H heads the file. The U record is expected in closing_price, and the S record,
            // naming T14-U1 as its underlying, in exercise_series.
            run("AutoExercise", "H,TP013\nU,T14-U1,20260302,123.45\nS,T14-S1,T14-U1,C,120,20260330\n");
            Assert.Equal("123.450000", rows("SELECT close_price FROM closing_price WHERE product_code = 'T14-U1'"));
            Assert.Equal("T14-U1|C|120.000000", rows("SELECT product_code, call_put, strike_price FROM exercise_series WHERE series_code = 'T14-S1'"));
        }

        [Theory]
        [InlineData("ASCLOSPRIC", "Symbol,Date,Open,High,Low,Close,Volume\nT14-CP1,20260227,1,2,0.5,1.75,1000\n", "2026-02-27|1.750000")]
        [InlineData("IFAST", "Fund Code,Fund Name,NAV Date,NAV\nT14-CP1,Fund,20260227,10.5\n", "2026-02-27|10.500000")]
        [InlineData("AASTOCK", "Code,Name,Close\nT14-CP1,Stock,3.2\n", "2026-03-02|3.200000")]
        public void closingPriceReadsTheLayoutOfItsActionCode(string a_layout, string a_text, string a_expected)
        {
            exec("DELETE FROM closing_price WHERE product_code = 'T14-CP1'");
            setProfile("ClosingPrice", "action_code", a_layout);
            // The finally restores ASCLOSPRIC even when the run throws, so the next case starts
            // from the default layout.
            try { run("ClosingPrice", a_text); }
            finally { setProfile("ClosingPrice", "action_code", "ASCLOSPRIC"); }
            Assert.Equal(a_expected, rows("SELECT DATE_FORMAT(price_date, '%Y-%m-%d'), close_price FROM closing_price WHERE product_code = 'T14-CP1'"));
        }

        [Fact]
        public void dcassHoldingQueuesEachFoundProductWithItsQuantityAndSettleTime()
        {
            exec("DELETE FROM process_queue WHERE row_data LIKE '%991401%'");
            // The product row carries the code T14-DP1 named by the first holding line. The last
            // line names T14-NONE, which has no product row, and the Sub Total line holds no
            // product.
            exec("REPLACE INTO product (product_id, product_code, bank_ref, location_code) VALUES (991401, 'T14-DP1', 'T14-BR1', 'HK')");
            run("DcassHoldingReconciliation", "T14-ACC1,T14-BR1,CUST1,HK01,T14-DP1,Prod,HK,HKD,BRK1,2026-03-02-14_30_00,1500,12345.5,L\n"
                + "Sub Total,,,,,,,,,,,,\nT14-ACC1,T14-BR1,CUST1,HK02,T14-NONE,Prod,HK,HKD,BRK1,2026-03-02-14_30_00,1,1,L\n");
            string l_queued = rows("SELECT row_data FROM process_queue WHERE row_data LIKE '%991401%'");
            // The file's stamp 2026-03-02-14_30_00 is expected as a transact_date ending 14:30:00,
            // with 1500 as amount and 12345.5 as gross_amt.
            Assert.Matches("transact_type=O,transact_date=[^,]*14:30:00,.*amount=1500,broker_bic_code=BRK1,.*gross_amt=12345.5,", l_queued);
            Assert.Contains("991401,O,", File.ReadAllText("/tmp/DcassHoldingTrade.csv"));
        }

        [Fact]
        public void marketProductMappingReplacesTheDaysMappingsAndSetsTheProductGroup()
        {
            exec("REPLACE INTO product (product_id, product_code) VALUES (991402, 'T14-MP1')");
            string l_file = Path.Combine(Path.GetTempPath(), "T14_ASSTKMAP_20260302.csv");
            File.WriteAllText(l_file, "market,group,type,code,date\nHK,T14-EQ,STOCK,T14-MP1,20260302\n");
            examples.RunInterface.run("MarketProductMapping", l_file, new DateTime(2026, 3, 2));
            // A rerun of the same file still returns 1, and the next assert finds a single row, so
            // a rerun replaces the day's mappings instead of adding to them.
            Assert.StartsWith("process() returned 1", examples.RunInterface.run("MarketProductMapping", l_file, new DateTime(2026, 3, 2)));
            // ASSTKMAP is expected as interface_name although only the file name holds it.
            Assert.Equal("HK|ASSTKMAP", rows("SELECT market, interface_name FROM market_product_mapping WHERE product_code = 'T14-MP1'"));
            Assert.Equal("T14-EQ", rows("SELECT product_group FROM product WHERE product_id = 991402"));
            // a mapping the table refuses (market too long) keeps the day's mappings as they were
            File.WriteAllText(l_file, "market,group,type,code,date\nHK,T14-EQ,STOCK,T14-MP2,20260302\nHK-MARKET-NAME-TOO-LONG,T14-EQ,STOCK,T14-MP3,20260302\n");
            Assert.StartsWith("process() returned 0", examples.RunInterface.run("MarketProductMapping", l_file, new DateTime(2026, 3, 2)));
            // After the refused run only T14-MP1 remains, so T14-MP2 was not kept either: the
            // day's replacement is all or nothing.
            Assert.Equal("T14-MP1", rows("SELECT product_code FROM market_product_mapping WHERE interface_name = 'ASSTKMAP' AND product_code LIKE 'T14-%'"));
        }

        [Fact]
        public void tradeExecutionStoresTheTradesThenSummarisesThem()
        {
            exec("DELETE FROM trade_execution WHERE product_code = 'T14-TE1'");
            // The summary is cleared for the clock's date (CURDATE()), not the file's 20260302.
            exec("DELETE FROM trading_summary WHERE summary_date = CURDATE()");
            exec("REPLACE INTO product (product_id, product_code) VALUES (991403, 'T14-TE1')");
            string l_cells = ",x,x,x,x,CP1,CPBIC,x,CLBIC,AC1,G1,BRK1\n";
            // The first line has lower-case buy and a quoted gross with a thousands comma. Both
            // lines are expected as transact_type B.
            run("TradeExecution", "header\n20260302,buy,T14-TE1,x,x,100,\"1,250.50\",1249" + l_cells + "20260302,Buy,T14-TE1,x,x,50,600,599" + l_cells);
            Assert.Equal("991403|1,250.50|TRADE_EXECUTION 991403|600|TRADE_EXECUTION", rows("SELECT product_id, remark, file_name FROM trade_execution WHERE product_code = 'T14-TE1' ORDER BY amount DESC"));
            // The summary adds up the two trades: 2 trades, quantity 100 + 50 = 150, gross 1250.50
            // + 600 = 1850.5. Each trade row keeps its gross cell's text in remark.
            Assert.Equal("B|2|150|1850.5", rows("SELECT transact_type, num_trades, amount, gross_amt FROM trading_summary WHERE product_code = 'T14-TE1'"));
        }

        [Fact]
        public void uploadCcyStoresTheRowsBelowItsHeaderLine()
        {
            exec("DELETE FROM upload_ccy WHERE `CURRENCY CODE` LIKE 'T1%'");
            // The first line is a title and the second the header. The ",," line is expected to be
            // dropped, and the short T1V line stored with no rate.
            run("UploadCCY", "Currencies,,\nCURRENCY CODE,CURRENCY NAME,EXCHANGE RATE\nT1U,Test Dollar,7.8\n,,\nT1V,Short Dollar\n");
            Assert.Equal("T1U|Test Dollar|7.80000000 T1V|Short Dollar|", rows("SELECT * FROM upload_ccy WHERE `CURRENCY CODE` LIKE 'T1%' ORDER BY 1"));
        }

        [Fact]
        public void uploadCashHoldLoadsTheHoldsThenTheirReleases()
        {
            exec("DELETE FROM cash_hold_upload WHERE trade_nbr = 'T14-TN1'");
            run("UploadCashHold", "client_id,trade_date,trade_nbr,credit_ccy,credit_amt\nT14-C1,2026-03-02,T14-TN1,HKD,100.5\n");
            setProfile("UploadCashHold", "action_code", "RBOS");
            try { run("UploadCashHold", "trade_date|settle_date|trade_nbr|amt|buy_sell\n2026-03-02|2026-03-04|T14-TN1|100.5|B\n"); }
            finally { setProfile("UploadCashHold", "action_code", "BOS"); }
            // The hold and its release are expected as two rows of one trade number. The release
            // (Y, sorted first) has amt and buy_sell but no client; the hold has client_id and
            // credit_amt.
            Assert.Equal("||100.50|B|Y T14-C1|100.50|||N", rows("SELECT client_id, credit_amt, amt, buy_sell, release_ind FROM cash_hold_upload WHERE trade_nbr = 'T14-TN1' ORDER BY release_ind DESC"));
        }

        [Fact]
        public void uploadCashInOutGivesEachRecordTheFieldsOfItsSectionsHeader()
        {
            exec("DELETE FROM cash_in_out WHERE ref_no LIKE 'T14-%'");
            // The stray line before the first H record is skipped. Each H record gives an account
            // and a date to the D records below it.
            string l_text = "stray line\nHACC-0001    20260302\nDT14-R1    T14-CL1   OHKD      100.50\nT000001\n"
                + "HACC-0002    20260303\nDT14-R2    T14-CL1   IUSD           7\n";
            Assert.Contains("2 rows loaded", run("UploadCashInOut", l_text, ".txt"));
            // Each D record is expected to take txn_date and bank_acct_no from its own H record,
            // and the amount 7 is stored as 7.00.
            Assert.Equal("T14-R1|2026-03-02|O|HKD|100.50|ACC-0001 T14-R2|2026-03-03|I|USD|7.00|ACC-0002",
                rows("SELECT ref_no, DATE_FORMAT(txn_date, '%Y-%m-%d'), in_out, ccy, amount, bank_acct_no FROM cash_in_out WHERE ref_no LIKE 'T14-%' ORDER BY ref_no"));
        }
    }
}
