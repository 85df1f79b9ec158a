/*
 * Runs the BCAN, HKIDR, B2H and BRADAVIA interface jobs against the shared database and checks
 * either the file each one writes or the rows it loads. Each test first deletes its own rows,
 * whose keys start with T11, and then runs its job in one of two ways. It either calls
 * examples.RunInterface.run with an interface id, or it builds the job class directly with a
 * stored profile that has been given a variant name. The zip and zipText helpers build archives
 * for jobs to read and open the archives that jobs write.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using lib.data;
using lib.interfaceFile;
using lib.util;
using Xunit;
using static tests.FoundationJobTests;

namespace tests
{
    /// <summary>The BCAN, HKIDR, B2H and BRADAVIA jobs, run as the back office runs them.</summary>
    public class BcanHkidrB2hBradaviaJobTests
    {
        /// <summary>
        /// A fixed business day is passed as the run date, so the fixed-width assertions can expect
        /// "20260302" in the output.
        /// </summary>
        static readonly DateTime s_day = new DateTime(2026, 3, 2);


        static object scalar(string a_sql) { return engine.getScalar(a_sql); }

        /// <summary>
        /// Copies the stored parameter row of a job and renames it, for example to
        /// UploadBCANAffiliate, so the same job class runs under a variant name; the later
        /// assertions check that variant's behaviour.
        /// </summary>
        static ParameterRow profile(string a_job, string a_name) { ParameterRow l_p = examples.RunInterface.profile(engine, a_job); l_p.Name = a_name; return l_p; }

        /// <summary>
        /// Extracts the archive into a fresh directory and returns "name|content" of its file;
        /// Single throws when the archive holds none or more than one file, so every caller also
        /// asserts there is exactly one entry.
        /// </summary>
        static string zipText(string a_zip) { string l_dir = tempFile(""); System.IO.Compression.ZipFile.ExtractToDirectory(a_zip, l_dir); string l_f = Directory.GetFiles(l_dir).Single(); return Path.GetFileName(l_f) + "|" + File.ReadAllText(l_f); }

        /// <summary>
        /// Takes names and texts in alternating order, so zip("OWN.csv", a, "AFF.csv", b) writes
        /// two files into one archive; an odd count throws IndexOutOfRangeException at the last
        /// name.
        /// </summary>
        static string zip(params string[] a_nameText)
        {
            string l_dir = tempFile(""), l_zip = tempFile(".zip");
            Directory.CreateDirectory(l_dir);
            for (int i = 0; i < a_nameText.Length; i += 2) File.WriteAllText(Path.Combine(l_dir, a_nameText[i]), a_nameText[i + 1]);
            System.IO.Compression.ZipFile.CreateFromDirectory(l_dir, l_zip);
            return l_zip;
        }

        [Fact]
        public void ttepListIsZippedAndItsResponseLoaded()
        {
            // The name holds a comma, so the export must quote that field for the row to stay two
            // columns.
            exec("DELETE FROM bcan_authorized_ttep WHERE ttep_code = 'T11A'; DELETE FROM bcan_ttep_response WHERE ttep_code = 'T11A'; INSERT INTO bcan_authorized_ttep VALUES ('T11A', 'Alpha, Sec')");
            string l_zip = Path.Combine(Path.GetTempPath(), "TTEP_T11.zip");
            examples.RunInterface.run("BCANExportAuthorizedTTEPList", l_zip, s_day);
            // The single entry is named TTEP_T11.csv after the zip's base name, any number of
            // lines may come before the row, and "Alpha, Sec" appears quoted.
            Assert.Matches("^TTEP_T11.csv\\|(.*\r\n)*T11A,\"Alpha, Sec\"\r\n", zipText(l_zip));
            examples.RunInterface.run("BCANUploadAuthorizedTTEPResponse", file(".csv", "ttep_code,status,reject_reason\nT11A,REJECTED,No licence\n"), s_day);
            // The create_time condition also checks that the load stamps each row with a time.
            Assert.Equal("REJECTED", scalar("SELECT status FROM bcan_ttep_response WHERE ttep_code = 'T11A' AND create_time IS NOT NULL"));
        }

        [Fact]
        public void hkexBCANResponseZipLoadsOursAndTheAffiliates()
        {
            exec("DELETE FROM bcan_hkex_response WHERE bcan LIKE 'T11%'");
            // One archive carries two CSV files, one for our own rows and one for an affiliate's,
            // and both are loaded in the same run.
            examples.RunInterface.run("BCANUploadHKExBCANResponse", zip("OWN.csv", "bcan,status,error_code\nT111,R,E01\n", "AFF.csv", "bcan,status,error_code\nT112,A,\n"), s_day);
            // "2 1" means both rows were loaded and share a single create_time, which is stamped
            // once for the run.
            Assert.Equal("2 1", scalar("SELECT CONCAT(COUNT(*), ' ', COUNT(DISTINCT create_time)) FROM bcan_hkex_response WHERE bcan LIKE 'T11%'"));
            // file_name records which entry of the archive a row came from.
            Assert.Equal("E01", scalar("SELECT error_code FROM bcan_hkex_response WHERE bcan = 'T111' AND file_name = 'OWN.csv'"));
        }

        [Fact]
        public void uploadBCANMappingThenExportBCANWritesFixedWidthLines()
        {
            exec("DELETE FROM bcan_mapping WHERE client_code LIKE 'T11%'");
            examples.RunInterface.run("UploadBCAN", file(".csv", "bcan,client_code,client_name,id_type,id_no,id_country\n911,T11C,Chan Tai Man,1,A123,HK\n"), s_day);
            string l_file = tempFile(".txt");
            examples.RunInterface.run("ExportBCAN", l_file, s_day);
            // Expected fixed-width line: the bcan is right-aligned in 10 characters, followed by
            // the id type and country, then the id number padded to 20 and the name padded to 60,
            // ending in CRLF.
            Assert.Contains("       911" + "1 HK" + "A123".PadRight(20) + "Chan Tai Man".PadRight(60) + "\r\n", File.ReadAllText(l_file));
        }

        [Fact]
        public void exportBCANMergesTheAffiliatesLinesRenumberedAndZipsA_zipFile()
        {
            // The affiliate archive also holds README.pdf, so the upload is expected to get past
            // that entry without failing.
            new UploadBCAN().processFile(zip("AFF1.txt", "       1      9991 HKX1\n       2      9992 HKX2\n", "README.pdf", "skip"), s_day, profile("UploadBCAN", "UploadBCANAffiliate"));
            // The count of our own mapping rows sets where the affiliate lines are numbered in the
            // export.
            long l_ours = Convert.ToInt64(scalar("SELECT COUNT(*) FROM bcan_mapping"));
            string l_zip = Path.Combine(Path.GetTempPath(), "MAPP_T11.txt.zip");
            // getStream is called directly and its bytes are written to the zip path, whose base
            // name MAPP_T11.txt becomes the entry name.
            File.WriteAllBytes(l_zip, new ExportBCAN().getStream(l_zip, s_day, profile("ExportBCAN", "ExportBCANMAPPAffiliate")).ToArray());
            string l_text = zipText(l_zip);
            Assert.StartsWith("MAPP_T11.txt|", l_text);
            // Affiliate lines are renumbered after ours. With 5 mapping rows, the affiliate's
            // second line "       2      9992 HKX2" comes out as "       7      9992 HKX2", a
            // number right-aligned in 8 characters.
            Assert.EndsWith("\r\n" + (l_ours + 2).ToString().PadLeft(8) + "      9992 HKX2\r\n", l_text);
        }

        [Fact]
        public void uploadBCANFullImageReplacesTheOneBefore()
        {
            new UploadBCAN().processFile(file(".csv", "bcan,client_name\nT11F1,A\n"), s_day, profile("UploadBCAN", "UploadBCANFullImage"));
            new UploadBCAN().processFile(file(".csv", "bcan,client_name\nT11F2,B\n"), s_day, profile("UploadBCAN", "UploadBCANFullImage"));
            // The query reads the whole table with no T11 filter, so a single T11F2 shows that the
            // second full image removed the first.
            Assert.Equal("T11F2", scalar("SELECT GROUP_CONCAT(bcan) FROM bcan_full_image"));
        }

        [Fact]
        public void uploadHKIDRLoadsTheMappingFromBOSOrEBrokerAndMarksResultKinds()
        {
            exec("DELETE FROM hkidr_mapping WHERE client_code LIKE 'T11%'; DELETE FROM hkidr_result WHERE bcan LIKE 'T11%'");
            examples.RunInterface.run("UploadHKIDR", file(".csv", "bcan,client_code\n1,T11B\n"), s_day);
            DataTable l_sheet = new DataTable();
            // Columns.Add returns the new column, and its Table adds one row holding T11E.
            l_sheet.Columns.Add("client_code").Table.Rows.Add("T11E");
            string l_xlsx = tempFile(".xlsx");
            ExcelExportUtil.exportExcelFile(l_sheet, l_xlsx, "Sheet1");
            // The eBroker variant reads the same mapping table from an xlsx sheet that has only a
            // client_code column.
            new UploadHKIDR().processFile(l_xlsx, s_day, profile("UploadHKIDR", "UploadHKIDRMappingFromeBroker"));
            new UploadHKIDR().processFile(file(".csv", "bcan,result_code\nT11R,OK\n"), s_day, profile("UploadHKIDR", "UploadHKIDRRptResult"));
            // The CSV row from the BOS source and the xlsx row from the eBroker source land in the
            // same table.
            Assert.Equal("T11B,T11E", scalar("SELECT GROUP_CONCAT(client_code ORDER BY client_code) FROM hkidr_mapping WHERE client_code LIKE 'T11%'"));
            // The upload type RPT is expected to be set by the UploadHKIDRRptResult variant, since
            // the CSV has no such column.
            Assert.Equal("RPT", scalar("SELECT upload_type FROM hkidr_result WHERE bcan = 'T11R'"));
        }

        [Fact]
        public void exportB2HDayEndTradesWritesTheDaysTradesFixedWidth()
        {
            exec("DELETE FROM b2h_trade WHERE trade_no LIKE 'T11%'");
            // The second trade is dated the day after the run date, so it must be left out of the
            // export.
            exec("INSERT INTO b2h_trade VALUES ('T11T1', @p0, 'C1', '00700', 'B', 100, 2.5, 'HKD'), ('T11T2', @p1, 'C1', '00005', 'S', 1, 1, 'HKD')", s_day, s_day.AddDays(1));
            string l_file = tempFile(".txt");
            examples.RunInterface.run("ExportB2HDayEndFiles", l_file, s_day);
            string l_text = File.ReadAllText(l_file);
            // Trade number padded to 16, date as yyyyMMdd, client padded to 10, product padded to
            // 12, then the side; quantity is right-aligned in 18 with 4 decimals and price
            // right-aligned in 18 with 6 decimals, followed by the currency.
            Assert.Contains("T11T1".PadRight(16) + "20260302" + "C1".PadRight(10) + "00700".PadRight(12) + "B" + "100.0000".PadLeft(18) + "2.500000".PadLeft(18) + "HKD\r\n", l_text);
            Assert.DoesNotContain("T11T2", l_text);
        }

        [Fact]
        public void uploadB2HDayBeginLoadsPositionsAndProductXml()
        {
            exec("DELETE FROM b2h_position WHERE client_code LIKE 'T11%'; DELETE FROM b2h_product WHERE product_code LIKE 'T11%'");
            // The position file is pipe-delimited with a header line.
            examples.RunInterface.run("UploadB2HDayBeginFiles", file(".txt", "client_code|product_code|qty\nT11P|00700|300\n"), s_day);
            // The UploadB2HProd variant reads product rows from XML elements instead of a
            // delimited file.
            new UploadB2HDayBeginFiles().processFile(file(".xml", "<products><product><product_code>T11X</product_code><ccy>HKD</ccy></product></products>"), s_day, profile("UploadB2HDayBeginFiles", "UploadB2HProd"));
            // 300m is asserted because qty comes back from the database as a decimal.
            Assert.Equal(300m, scalar("SELECT qty FROM b2h_position WHERE client_code = 'T11P'"));
            Assert.Equal("HKD", scalar("SELECT ccy FROM b2h_product WHERE product_code = 'T11X'"));
        }

        [Fact]
        public void exportBRADAVIAWritesTheTableOfItsDisplayNameAndAnEmptyFileForOthers()
        {
            exec("DELETE FROM bostaff WHERE staff_code = 'T11S'; INSERT INTO bostaff VALUES ('T11S', 'Staff One')");
            string l_file = tempFile(".csv");
            examples.RunInterface.run("ExportBRADAVIA", l_file, s_day);
            Assert.Contains("T11S,Staff One\r\n", File.ReadAllText(l_file));
            ParameterRow l_other = examples.RunInterface.profile(engine, "ExportBRADAVIA");
            // This profile has a DISPLAY_NAME other than the default.
            l_other["DISPLAY_NAME"] = "BOOTHER";
            Assert.Equal(0, new ExportBRADAVIA(l_file, s_day, l_other).process());
            // The same file that held rows from the run above is now empty, so the job rewrote it
            // instead of appending or leaving it alone.
            Assert.Equal("", File.ReadAllText(l_file));
        }

        [Fact]
        public void uploadBRADAVIAAvgCostAndBankAccountsLoadTheirCsv()
        {
            exec("DELETE FROM bradavia_avg_cost WHERE client_code LIKE 'T11%'; DELETE FROM bradavia_cacc_bank_acc WHERE client_code LIKE 'T11%'");
            examples.RunInterface.run("UploadAvgCostBRADAVIA", file(".csv", "client_code,product_code,avg_cost\nT11A,00700,320.5\n"), s_day);
            examples.RunInterface.run("UploadCaccBankAccBRADAVIA", file(".csv", "client_code,bank_acc_no\nT11A,004-1\n"), s_day);
            // 320.5m checks that avg_cost kept its fraction as a decimal.
            Assert.Equal(320.5m, scalar("SELECT avg_cost FROM bradavia_avg_cost WHERE client_code = 'T11A'"));
            Assert.Equal("004-1", scalar("SELECT bank_acc_no FROM bradavia_cacc_bank_acc WHERE client_code = 'T11A'"));
        }
    }
}
