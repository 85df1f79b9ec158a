/*
 * Runs the CACC credit, transaction-balance, cash-move, cash-out, user-list and CME audit-trail
 * jobs through the shared upload, download and query helpers, always with the same business day.
 * Each test deletes its T5- rows before inserting or uploading fresh ones. The assertions expect
 * uploads to store blank cells as NULL, to stamp create_by with the user demo, and to stamp a
 * create_time. They also expect money written with two decimals, and date-bound exports to leave
 * out rows dated the next day.
 */
using System;
using System.Data;
using Xunit;
using static tests.FoundationJobTests;

namespace tests
{
    /// <summary>CACC credit, transaction balance, cash-move, cash-out, user-list and CME audit-trail jobs.</summary>
    public class CaccCreditCashJobTests
    {
        private static readonly DateTime s_day = new DateTime(2026, 3, 2);

        [Fact]
        public void caccCreditUploadStoresBlankCellsAsNullWithTheUserAndTheExportWritesThem()
        {
            exec("DELETE FROM cacc_credit WHERE acct_no LIKE 'T5-%'");
            // The second row has " " for expiry_date and nothing for remark; both are expected to
            // be stored as NULL, and upload's message reports the row count.
            Assert.Contains("2 rows loaded", upload("CSVUploadCaccCredit", "acct_no,ccy,credit_limit,expiry_date,remark\nT5-C1,HKD,1000.50,2026-12-31,first\nT5-C2,USD,200, ,\n", s_day));
            DataTable l_rows = query("SELECT * FROM cacc_credit WHERE acct_no = @p0", "T5-C2");
            Assert.Equal(DBNull.Value, l_rows.Rows[0]["expiry_date"]);
            Assert.Equal(DBNull.Value, l_rows.Rows[0]["remark"]);
            Assert.Equal("demo", l_rows.Rows[0]["create_by"]);
            Assert.NotEqual(DBNull.Value, l_rows.Rows[0]["create_time"]);
            string l_text = download("CSVExportCaccCredit", s_day);
            Assert.StartsWith("acct_no,ccy,credit_limit,expiry_date,remark,create_by", l_text);
            Assert.Contains("T5-C1,HKD,1000.50,2026-12-31,first,demo,", l_text);
            // 200 is written back as 200.00 and the NULL cells as empty fields; the line ends with
            // a comma before create_time, which is not checked because it changes from run to run.
            Assert.Contains("T5-C2,USD,200.00,,,demo,", l_text);
        }

        [Fact]
        public void caccCreditHistoryUploadStoresTheRowsAndTheExportWritesThem()
        {
            exec("DELETE FROM cacc_credit_history WHERE acct_no LIKE 'T5-%'");
            Assert.Contains("2 rows loaded", upload("CSVUploadCaccCreditHistory", "credit_date,acct_no,ccy,credit_limit,remark\n2026-03-01,T5-H1,HKD,900,\n2026-03-02,T5-H1,HKD,1000,raised\n", s_day));
            // Only the first row has an empty remark, so exactly one row with a NULL remark is
            // expected.
            Assert.Equal(1, query("SELECT * FROM cacc_credit_history WHERE acct_no = @p0 AND remark IS NULL", "T5-H1").Rows.Count);
            string l_text = download("CSVExportCaccCreditHistory", s_day);
            Assert.Contains("2026-03-01,T5-H1,HKD,900.00,,demo,", l_text);
            Assert.Contains("2026-03-02,T5-H1,HKD,1000.00,raised,demo,", l_text);
        }

        [Fact]
        public void caccTranBalUploadStampsTheBusinessDateAndTheUser()
        {
            exec("DELETE FROM cacc_tran_bal WHERE acct_no LIKE 'T5-%'");
            upload("CSVUploadCaccTranBal", "acct_no,ccy,tran_bal\nT5-B1,HKD,12.34\nT5-B2,USD,-5\n", s_day);
            DataTable l_rows = query("SELECT * FROM cacc_tran_bal WHERE acct_no LIKE 'T5-%' ORDER BY acct_no");
            Assert.Equal(2, l_rows.Rows.Count);
            // Rows are ordered by acct_no, so Rows[1] is T5-B2, and its "-5" is stored as a
            // negative decimal.
            Assert.Equal(-5m, l_rows.Rows[1]["tran_bal"]);
            // The CSV has no date column, so buss_date can only come from the run day.
            Assert.Equal(s_day, l_rows.Rows[0]["buss_date"]);
            Assert.Equal("demo", l_rows.Rows[0]["create_by"]);
        }

        [Fact]
        public void cashMoveExportsWriteOnlyTheMovesOfTheirDate()
        {
            exec("DELETE FROM cacc_cash_move WHERE ref_no LIKE 'T5-%'");
            // The second move is dated the next day, so neither export may include it.
            exec("INSERT INTO cacc_cash_move VALUES (@p0, 'T5-M1', 'T5-A1', 'HKD', 'D', 100, 'OK'), (@p1, 'T5-M2', 'T5-A1', 'HKD', 'C', 5, 'OK')", s_day, s_day.AddDays(1));
            foreach (string l_job in new[] { "CSVGTSCaccCashMoveExportGARTEVO", "CSVGTSCaccCashMoveExportSELVINIA" })
            {
                string l_text = download(l_job, s_day);
                Assert.StartsWith("ref_no,acct_no,ccy,dbcr,amount,status\r\n", l_text);
                Assert.Contains("T5-M1,T5-A1,HKD,D,100.00,OK", l_text);
                Assert.DoesNotContain("T5-M2", l_text);
            }
        }

        [Fact]
        public void cashOutExportWritesTheCashOutRecords()
        {
            exec("DELETE FROM cash_out WHERE ref_no LIKE 'T5-%'");
            exec("INSERT INTO cash_out VALUES ('T5-O1', @p0, 'T5-CL1', 'HKD', 50.5, '123-456')", s_day);
            Assert.Contains("T5-O1,2026-03-02,T5-CL1,HKD,50.50,123-456", download("CSVCashOutExportQUASATIX", s_day));
        }

        [Fact]
        public void userListExportsWriteTheUsersTheClientLogsOnWith()
        {
            foreach (string l_job in new[] { "CSVUserListExportQuasatix", "ExportUser" })
            {
                string l_text = download(l_job, s_day);
                Assert.StartsWith("user_code,user_name,site_id,language,default_exchange_code\r\n", l_text);
                // The demo user, the same one stamped as create_by above, must appear with all
                // five fields.
                Assert.Contains("demo,Demo User,DEMO,eng,HKEX", l_text);
            }
        }

        [Fact]
        public void cmeAuditTrailWritesTheTradeDatesRowsUnderThe46Headings()
        {
            exec("DELETE FROM cme_audit_trail WHERE `Account Number` LIKE 'T5-%'");
            // Only four of the columns are filled, and every other field is expected to be
            // exported as empty.
            exec("INSERT INTO cme_audit_trail (trade_date, `Sending Timestamps`, `Account Number`, `Offer Size`) VALUES (@p0, '20260302-09:30:00.000', 'T5-ACC1', '3'), (@p1, 'x', 'T5-ACC2', '1')", s_day, s_day.AddDays(1));
            string[] l_lines = download("CSVCMEExportAuditTrail", s_day).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(46, l_lines[0].Split(',').Length);
            Assert.StartsWith("Sending Timestamps,Receiving Timestamps,", l_lines[0]);
            Assert.EndsWith(",Offer Price,Offer Size", l_lines[0]);
            // 46 fields: the timestamp first, four empty fields, the account sixth, then 40 commas
            // that leave fields 7 to 45 empty, and the offer size 3 last.
            Assert.Contains("20260302-09:30:00.000,,,,,T5-ACC1," + new string(',', 39) + "3", l_lines);
            // The T5-ACC2 row has the next day's trade_date and must be filtered out.
            Assert.DoesNotContain(l_lines, l => l.Contains("T5-ACC2"));
        }
    }
}
