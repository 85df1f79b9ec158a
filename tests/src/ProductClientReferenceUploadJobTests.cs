/*
 * Runs the product, client and reference uploads on s_day and checks the results, mostly with one
 * scalar query. That query joins fields with CONCAT_WS or GROUP_CONCAT, so one expected string
 * covers several rows or tables. Inputs come from file() for text formats, or from xlsx(), which
 * fills an in-memory table and writes it as a workbook. Each test first deletes the rows its T16
 * codes may have left, so reruns start from the same state.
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
    /// <summary>The product, IPO, client, fund-order, trade and reference uploads, run as the back office runs them.</summary>
    public class ProductClientReferenceUploadJobTests
    {
        static readonly DateTime s_day = new DateTime(2026, 3, 2);


        static string xlsx(string a_cols, params object[] a_cells)
        {
            DataTable l_table = new DataTable();
            foreach (string l_col in a_cols.Split(',')) l_table.Columns.Add(l_col, typeof(object));
            // Cells are taken a_cols' count at a time, one chunk per row: four columns and four
            // cells make one row.
            for (int i = 0; i < a_cells.Length; i += l_table.Columns.Count) l_table.Rows.Add(a_cells.Skip(i).Take(l_table.Columns.Count).ToArray());
            string l_file = tempFile(".xlsx");
            ExcelExportUtil.exportExcelFile(l_table, l_file, "Sheet1");
            return l_file;
        }

        static string run(string a_job, string a_file) { return examples.RunInterface.run(a_job, a_file, s_day); }

        /// <summary>
        /// Convert.ToString turns a NULL or empty result into an empty string, so asserts compare
        /// plain text.
        /// </summary>
        static string scalar(string a_sql) { return Convert.ToString(engine.getScalar(a_sql)); }

        [Fact]
        public void productMasterLoadsTheRecordFieldsAndSkipsAFileOfOtherColumns()
        {
            exec("DELETE FROM product WHERE product_code LIKE 'T16-P%'");
            run("UploadProduct", file(".csv", "product_id,product_code,product_name,isin_code,ccy,product_group\n991601,T16-P1,Alpha,HK01,HKD,EQ\n"));
            // This file has no header and one field fewer. The assert expects it to store nothing,
            // leaving only Alpha.
            run("UploadProduct", file(".csv", "991602,T16-P2,Beta,HK02,HKD\n"));
            Assert.Equal("Alpha HKD", scalar("SELECT GROUP_CONCAT(product_name, ' ', ccy) FROM product WHERE product_code LIKE 'T16-P%'"));
        }

        [Fact]
        public void bankAcceptancesMovesAndSpMarketTradesAreLoaded()
        {
            exec("DELETE FROM product_bank_accep WHERE bank_code = 'T16'; DELETE FROM product_move WHERE to_acct_no = 'T16'; DELETE FROM SP_MARKET_TRADE WHERE trade_no = 'T16'; DELETE FROM DRANONO_SP_MARKET_TRADE WHERE trade_no = 'T16'");
            run("UploadProductBankAccep", xlsx("product_code,bank_code,face_value", "BA1", "T16", 1000000.5));
            run("UploadProductMove", file(".csv", "product_code,to_acct_no,qty\nMV1,T16,100\n"));
            run("UploadSpMarketTrade", xlsx("trade_no,trade_date,price", "T16", s_day, 21000.5));
            // The COUNT of 1 expects the market trade to be stored in DRANONO_SP_MARKET_TRADE as
            // well as in SP_MARKET_TRADE.
            Assert.Equal("1000000.50 MV1 2026-03-02 21000.500000 1", scalar("SELECT CONCAT_WS(' ', (SELECT face_value FROM product_bank_accep WHERE bank_code = 'T16'), "
                + "(SELECT product_code FROM product_move WHERE to_acct_no = 'T16'), (SELECT CONCAT(trade_date, ' ', price) FROM SP_MARKET_TRADE WHERE trade_no = 'T16'), "
                + "(SELECT COUNT(*) FROM DRANONO_SP_MARKET_TRADE WHERE trade_no = 'T16'))"));
        }

        [Fact]
        public void productTiersComeFromTheIndexConstituentsXml()
        {
            exec("DELETE FROM upload_product_tier WHERE product_code LIKE 'T16%'; REPLACE INTO product_tier_index_mapping VALUES ('T16X', '2', 'MID')");
            run("UploadProductTier", file(".xml", "<IndexCons><Total>2</Total><List><IndexConsData><ProductCode>T16A</ProductCode><CountryCode>HK</CountryCode><ProductGroup>T16X</ProductGroup>"
                + "</IndexConsData><IndexConsData><ProductCode>T16B</ProductCode><ProductGroup>NO</ProductGroup></IndexConsData></List></IndexCons>"));
            // CONCAT_WS skips NULLs, so T16B shows only the upload program and its code: it has no
            // country, and its group NO has no tier mapping.
            Assert.Equal("PROD101 T16A HK 2 MID,PROD101 T16B", scalar("SELECT GROUP_CONCAT(CONCAT_WS(' ', upload_program, product_code, country_code, tier, index_type) ORDER BY product_code) FROM upload_product_tier WHERE product_code LIKE 'T16%'"));
        }

        [Fact]
        public void ipoReferenceDataThenSubscriptionsAndAllotments()
        {
            exec("DELETE FROM product WHERE product_code = 'T16-IPO'; DELETE FROM ipo_master WHERE product_code = 'T16-IPO'; DELETE FROM APP WHERE app_no LIKE 'T16%'; "
                + "DELETE FROM APPDNY WHERE app_no LIKE 'T16%'; DELETE FROM ipo_allotment WHERE app_no LIKE 'T16%'");
            string l_ref = file(".csv", "name,short_name,chinese_name,product_code,isin_code,nominal,ccy,trading_ccy,issue_price_min,issue_price_max,allot_price,lot_size,issued_shares,"
                + "listing_date,start_time,close_time,allot_date,status,brokerage,sfc_levy,hkex_levy,frc_levy\nG,,,T16-IPO,,,RMB,HKD,,12.8,,500,,,,2026-03-13 12:00,,,,,0.0000565,\n");
            // These two files are written beside the reference file under fixed names. The join
            // below expects their rows attached to the same IPO.
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(l_ref), "IPOQty.csv"), "qty,amount\n500,6464.50\n");
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(l_ref), "IPOAdviser.csv"), "adviser_type,adviser_name\nSponsor,Delta\n");
            run("UploadReferenceData", l_ref);
            // The IPO code is assigned by the upload and read back so the later files can refer to
            // it.
            string l_ipo = scalar("SELECT ipo_code FROM ipo_master WHERE product_code = 'T16-IPO'");
            // Expected: RMB stored as CNY, and the offer price taken from issue_price_max 12.8
            // because allot_price is empty. The close time gains seconds, and 0.0000565, the third
            // of the four fee columns, lands in hkex_levy.
            Assert.Equal("CNY 500 12.800000 2026-03-13 12:00:00 6464.50 0.00005650 Delta", scalar("SELECT CONCAT_WS(' ', p.ccy, p.lot_size, i.offer_price, i.close_time, q.amount, f.hkex_levy, a.adviser_name) FROM product p "
                + "JOIN ipo_master i ON i.product_code = p.product_code JOIN product_ipo_qty q ON q.ipo_id = i.ipo_code JOIN product_ipo_fee f ON f.ipo_id = i.ipo_code "
                + "JOIN product_ipo_adviser a ON a.ipo_id = i.ipo_code WHERE p.product_code = 'T16-IPO'"));

            run("UploadIPOSubscription", file(".csv", "ipo_id,app_no,app_date,client_code,qty,status\n" + l_ipo + ",T16-A1,2026-03-11,C1,1000,PENDING\n"
                + l_ipo + ",T16-A2,2026-03-11,C2,500,AUTHORISED\n" + l_ipo + ",T16-A3,2026-03-11,C3,500,INVALIDATED\n"));
            // PENDING and AUTHORISED are expected in APP as P and A, with amount = qty × offer
            // price (1000 × 12.8 = 12800.00, 500 × 12.8 = 6400.00). INVALIDATED goes to APPDNY as
            // I.
            Assert.Equal("T16-A1P12800.00,T16-A2A6400.00/T16-A3I", scalar("SELECT CONCAT((SELECT GROUP_CONCAT(app_no, status, amount ORDER BY app_no) FROM APP WHERE app_no LIKE 'T16%'), '/', "
                + "(SELECT GROUP_CONCAT(app_no, status) FROM APPDNY WHERE app_no LIKE 'T16%'))"));
            run("UploadIPOAllotment", file(".csv", "ipo_id,app_no,client_code,allot_qty\n" + l_ipo + ",T16-A2,C2,500\n"));
            Assert.Equal("500", scalar("SELECT allot_qty FROM ipo_allotment WHERE app_no = 'T16-A2'"));
        }

        [Fact]
        public void clientSheetIsStoredWithoutItsHeaderRow()
        {
            exec("DELETE FROM client WHERE client_code = 'T16-C1'");
            run("UploadClient", xlsx("client_code,client_name,id_no,phone", " T16-C1 ", "Chan", "A1", null));
            // The padded code " T16-C1 " is expected trimmed, and the null phone stored as NULL,
            // shown as '-'.
            Assert.Equal("Chan A1 -", scalar("SELECT CONCAT_WS(' ', client_name, id_no, IFNULL(phone, '-')) FROM client WHERE client_code = 'T16-C1'"));
            Assert.Equal("0", scalar("SELECT COUNT(*) FROM client WHERE client_code = 'client_code'"));
        }

        [Fact]
        public void fundOrderResultsTraderIdsAndEddaMatchingAreLoaded()
        {
            exec("DELETE FROM fund_order WHERE order_no = 'T16-F1'; DELETE FROM upload_cbbc_result_cb WHERE edda_ref = 'T16-DDA'");
            run("UploadFundOrder", file(".csv", "T16-F1,2026-03-02,C1,FUND1,B,100.5,1005.00,DONE\n"));
            // The trader list must sit in the folder named by the job's own from_path, under this
            // fixed name.
            string l_list = Path.Combine(scalar("SELECT from_path FROM Params_UploadExportFile WHERE interface_id = 'UploadHKEXDCTextField'"), "HKEXDCTradeIDListV2.0.csv");
            exec("DELETE FROM trader_ref_hkex WHERE trader_id LIKE 'T16-%'");
            // The empty line is expected to be skipped. The fields after each id are joined as
            // other_fields: "P1,Trader One" and "P2".
            File.WriteAllText(l_list, "T16-T1,P1,Trader One\r\n\r\nT16-T2,P2\r\n");
            run("UploadHKEXDCTextField", l_list);
            // The fields are a 20-character reference, a 10-character client, a 20-character
            // account, then status CX. The row is expected with processed Y.
            run("UploadBOCEddaMatching", file(".txt", "T16-DDA".PadRight(20) + "C1".PadRight(10) + "012345678901".PadRight(20) + "CX\n"));
            Assert.Equal("DONE T16-T1:P1,Trader One/T16-T2:P2 C1/012345678901/CX/Y", scalar("SELECT CONCAT_WS(' ', (SELECT status FROM fund_order WHERE order_no = 'T16-F1'), "
                + "(SELECT GROUP_CONCAT(trader_id, ':', other_fields ORDER BY trader_id SEPARATOR '/') FROM trader_ref_hkex WHERE trader_id LIKE 'T16-%'), (SELECT CONCAT_WS('/', client_code, bank_acct_no, status, processed) FROM upload_cbbc_result_cb WHERE edda_ref = 'T16-DDA'))"));
        }

        [Fact]
        public void usCorporateActionsMoveThePaymentDatePastUsHolidays()
        {
            exec("DELETE FROM ref_us_corp_action_labor WHERE act_symbol = 'T16AAPL'; REPLACE INTO ref_holiday VALUES ('US', '2026-03-16')");
            System.Globalization.CultureInfo l_culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Under this culture, 13MAR2026 must still be read as 20260313. The finally gives
            // later tests their own culture back.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ar-SA");   // a desk whose dates are not the Gregorian invariant ones
            try { run("UploadUSCorpAction8SEC", file(".txt", "7|X|T16AAPL|NASDAQ|Apple<BR>Inc|DIV|13MAR2026|16MAR2026|14MAR2026||||0|T16X|From|T16Y|To|1:2|R|15|PCT|||Cash\n")); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = l_culture; }
            // The payment date 16MAR2026 falls on the holiday set above and is expected as
            // 20260317. Create_time is expected on s_day.
            Assert.Equal("20260313 20260317 20260314 15.0000 To 2026-03-02", scalar("SELECT CONCAT_WS(' ', ex_date, payment_date, record_date, tax_rate, IssueNameTo, DATE(Create_time)) FROM ref_us_corp_action_labor WHERE act_symbol = 'T16AAPL'"));
        }

        [Fact]
        public void alvavexTradesTakeTheBrokerOfTheProductsMarket()
        {
            string l_file = Path.Combine(Path.GetTempPath(), "T16AVX020326.txt");
            exec("DELETE FROM Broker_Trade_ALVAVEX WHERE upload_filename = 'T16AVX020326.txt'; "
                + "REPLACE INTO product (product_id, product_code, Multiple, stamp_duty_ind, HK_broker_type, US_broker_type) VALUES (991611, 'T16HK1', 1, 'A', '1', NULL), (991612, 'T16US1', NULL, NULL, NULL, '3')");
            // The side sits at offset 22, then a 15-digit quantity, and the date at offset 89. The
            // product fills 141 columns, followed by a 13-digit price that is expected as 12.0500.
            Func<string, string, string> line = (a_side, a_product) => ("".PadRight(22) + a_side + "1000".PadLeft(15, '0')).PadRight(89) + "20260304" + "".PadRight(10) + a_product.PadRight(141) + "0000000120500";
            File.WriteAllText(l_file, line("B", "T16HK1") + "\n" + line("S", "T16US1") + "\n");
            run("UploadBrokerTradeALVAVEX", l_file);
            // Both rows are expected with the run date 20260302 rather than the file's 20260304,
            // and with the sell as -1000. The HK product is expected with _383 and A204, the US
            // product with _388 and no instrument id.
            Assert.Equal("T16HK1 20260302 1000.0000 12.0500 B1 _383 A204 17,T16US1 20260302 -1000.0000 12.0500 B1 _388  17", scalar("SELECT GROUP_CONCAT(CONCAT_WS(' ', product_code, "
                + "trade_date, qty, price, client_type, broker_no, CCASS_instt_ID, account_type) ORDER BY product_code) FROM Broker_Trade_ALVAVEX WHERE upload_filename = 'T16AVX020326.txt'"));
            Assert.Equal("2", scalar("SELECT COUNT(upload_seq) FROM Broker_Trade_ALVAVEX WHERE upload_filename = 'T16AVX020326.txt'"));   // buys and sells are linked to their summary
        }
    }
}
