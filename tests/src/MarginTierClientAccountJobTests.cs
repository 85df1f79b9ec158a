/*
 * Loads rows through the margin-tier, short-sell trading-group and client-account jobs and exports
 * them back, checking both the stored rows and the written files. Uploads go through upload, which
 * writes the text to a temp .csv, and exports go through download, both as of s_day. Tests clear
 * their T6-prefixed rows first because the tables are shared.
 */
using System;
using System.Data;
using System.IO;
using lib.interfaceFile;
using Xunit;
using static tests.FoundationJobTests;

namespace tests
{
    /// <summary>Margin tiers, Vision short-sell trading groups and client-account files.</summary>
    public class MarginTierClientAccountJobTests
    {
        private static readonly DateTime s_day = new DateTime(2026, 3, 2);
        /// <summary>
        /// The header is separated by semicolons and the data rows by commas; T6-C1 with T6-A1
        /// matches the setup below, while T6-C2 and T6-A9 match nothing stored.
        /// </summary>
        private const string ALBEVIO_FILE = "client_id;client_control_acct;client_name;dc_flag;DEMAPP\nT6-C1,T6-A1,Chan, D ,T\nT6-C2,T6-A9,Lee,C,F\n";

        private static void albevioSetUp()
        {
            exec("DELETE FROM csv_upload_clientacc WHERE client_id LIKE 'T6-%'");
            exec("DELETE FROM client WHERE client_code LIKE 'T6-%'");
            exec("DELETE FROM Client_account WHERE client_code LIKE 'T6-%'");
            // T6-C1 and its account are the only known ones, so the upload can tell known rows
            // from unknown ones.
            exec("INSERT INTO client (client_code, client_name) VALUES ('T6-C1', 'Chan')");
            exec("INSERT INTO Client_account (client_code, control_acct_no) VALUES ('T6-C1', 'T6-A1')");
        }

        [Fact]
        public void marginTierUploadStoresTheTiersOfAvailableProductsAndTheExportWritesThem()
        {
            exec("DELETE FROM margin_tier WHERE product_code LIKE 'T6-%'");
            exec("DELETE FROM product WHERE product_id = 96000001");
            exec("INSERT INTO product (product_id, product_code) VALUES (96000001, 'T6-P1')");
            // T6-P9 has no product row, so only one of the two lines loads.
            Assert.Contains("1 rows loaded", upload("CSVUploadMarginTier", "product_code,margin_tier\nT6-P1,2\nT6-P9,3\n", s_day));
            DataTable l_rows = query("SELECT * FROM margin_tier WHERE product_code LIKE 'T6-%'");
            Assert.Equal(s_day, l_rows.Rows[0]["buss_date"]);
            // buss_date takes the run day and create_user the run's user, demo.
            Assert.Equal("demo", l_rows.Rows[0]["create_user"]);
            string l_text = download("CSVExportMarginTier", s_day);
            Assert.StartsWith("product_code,margin_tier,buss_date", l_text);
            Assert.Contains("T6-P1,2,2026-03-02", l_text);
            Assert.DoesNotContain("T6-P9", l_text);
        }

        [Fact]
        public void visionShortsellTradingGroupUploadStoresTheGroups()
        {
            exec("DELETE FROM vision_shortsell_trading_group WHERE tg_code LIKE 'T6-%'");
            Assert.Contains("2 rows loaded", upload("CSVUploadVisionShortsellTradingGroup", "tg_code\nT6-TG1\nT6-TG2\n", s_day));
            Assert.Equal(2, query("SELECT * FROM vision_shortsell_trading_group WHERE tg_code LIKE 'T6-%'").Rows.Count);
        }

        [Fact]
        public void albevioUploadStoresTheRowsByTheFoxproHeaderTrimmedAndMapped()
        {
            albevioSetUp();
            Assert.Contains("2 rows loaded", upload("CSVUploadClientAccALBEVIO", ALBEVIO_FILE, s_day));
            DataTable l_rows = query("SELECT * FROM csv_upload_clientacc WHERE client_id LIKE 'T6-%' ORDER BY client_id");
            Assert.Equal("T6-A1", l_rows.Rows[0]["client_control_acct"]);
            Assert.Equal("D", l_rows.Rows[0]["dc_flag"]);
            // Values are trimmed and mapped: the padded D is stored as D, T as 3 and F as 2, and
            // create_time is the run day.
            Assert.Equal("3", l_rows.Rows[0]["DEMAPP"]);
            Assert.Equal("2", l_rows.Rows[1]["DEMAPP"]);
            Assert.Equal(s_day, l_rows.Rows[0]["create_time"]);
            Assert.Equal("demo", l_rows.Rows[0]["create_by"]);
            // The checksum value begins with the table and column name followed by a colon.
            Assert.StartsWith("csv_upload_clientacc.client_control_acct:", l_rows.Rows[0]["checksum"].ToString());
        }

        [Fact]
        public void albevioUploadLogsUnknownClientsAndAccountsAndAFileUploadedBefore()
        {
            albevioSetUp();
            TextWriter l_stderr = Console.Error;
            StringWriter l_first = new StringWriter(), l_second = new StringWriter();
            try
            {
                // Each upload writes to its own StringWriter, so the two runs' log lines can be
                // checked apart.
                Console.SetError(l_first);
                upload("CSVUploadClientAccALBEVIO", ALBEVIO_FILE, s_day);
                Console.SetError(l_second);
                upload("CSVUploadClientAccALBEVIO", ALBEVIO_FILE, s_day);
            }
            finally { Console.SetError(l_stderr); }
            // The first upload logs an error naming the unknown account and client, logs each
            // account's existence check, and writes no 0166 line; uploading the identical file
            // again logs 0166.
            Assert.Contains("ERROR 0168 [csv_upload_clientacc, T6-A9, T6-C2", l_first.ToString());
            Assert.DoesNotContain("T6-A1, T6-C1", l_first.ToString());
            Assert.Contains("T6-A1 exist == True", l_first.ToString());
            Assert.Contains("T6-A9 exist == False", l_first.ToString());
            Assert.DoesNotContain("0166", l_first.ToString());
            Assert.Contains("INFO 0166 [csv_upload_clientacc", l_second.ToString());
        }

        [Fact]
        public void clientAccountImportStoresTheAccountsAndTheExportWritesThem()
        {
            exec("DELETE FROM Client_account WHERE client_code LIKE 'T6-%'");
            Assert.Contains("2 rows loaded", upload("ClientAccountImport", "client_code,control_acct_no\nT6-C5,T6-A5\nT6-C6,T6-A6\n", s_day));
            string l_text = download("ClientAccountExport", s_day);
            Assert.StartsWith("client_code,control_acct_no", l_text);
            // Rows appear one per line, ending with CRLF.
            Assert.Contains("T6-C5,T6-A5\r\nT6-C6,T6-A6", l_text);
        }

        [Fact]
        public void clientAccountExportMatchesTheBosNameExactlyAndTheScnNameInAnyCase()
        {
            exec("DELETE FROM Client_account WHERE client_code LIKE 'T6-%'");
            exec("INSERT INTO Client_account (client_code, control_acct_no) VALUES ('T6-C7', 'T6-A7')");
            var l_profile = examples.RunInterface.profile(engine, "ClientAccountExport");
            string l_scn = tempFile(".csv"), l_bos = tempFile(".csv");
            l_profile.Name = "uploadClientScn";
            // The profile is loaded once and only its Name changes between runs; with this name,
            // process returns a positive count and writes the file.
            Assert.True(new ClientAccountExport(l_scn, s_day, l_profile).process() > 0);
            Assert.Contains("T6-C7,T6-A7", File.ReadAllText(l_scn));
            l_profile.Name = "UPLOADCLIENTBOS";
            // With this upper-case name, process returns 0 and creates no file at the path.
            Assert.Equal(0, new ClientAccountExport(l_bos, s_day, l_profile).process());
            Assert.False(File.Exists(l_bos));
        }
    }
}
