/*
 * Runs the uploaders whose parsing comes from profile settings, plus the exchange fee rate and
 * SFTP uploads. It reads the stored rows back typed (decimal, DateTime, DBNull) rather than as
 * text. Most tests go through the shared runner with the stored profile. Others call processFile
 * directly with profile(), which loads the stored profile and overrides named settings for that
 * call. The SFTP test starts its own sshd under a throwaway user and removes both at the end.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using lib.data;
using lib.interfaceFile;
using lib.util;
using Xunit;
using static tests.FoundationJobTests;

namespace tests
{
    /// <summary>The settings-driven uploaders, exchange fee rates and the YINS SFTP upload.</summary>
    public class SettingsDrivenUploadJobTests
    {
        static readonly DateTime D = new DateTime(2026, 3, 2);

        static DataRowCollection rows(string a_sql) { return engine.qeryDataTable(a_sql).Rows; }

        static string file(string a_ext, string a_text, string a_encoding = "utf-8")
        {
            string l_file = tempFile(a_ext);
            // The named encoding, such as big5 or iso-8859-1, lets a test feed bytes other than
            // UTF-8.
            File.WriteAllText(l_file, a_text, Encoding.GetEncoding(a_encoding));
            return l_file;
        }

        static string workbook(string a_sheet, params object[][] a_rows)
        {
            DataTable l_table = new DataTable();
            // a_rows[0] gives the column names, written as the sheet's first row; the other arrays
            // become the rows below it.
            foreach (object l_name in a_rows[0]) l_table.Columns.Add(l_name.ToString(), typeof(object));
            foreach (object[] l_row in a_rows.Skip(1)) l_table.Rows.Add(l_row);
            string l_file = tempFile(".xlsx");
            ExcelExportUtil.exportExcelFile(l_table, l_file, a_sheet);
            return l_file;
        }

        /// <summary>The job's profile with the settings "name=value;..." changed.</summary>
        static ParameterRow profile(string a_job, string a_settings)
        {
            ParameterRow l_profile = examples.RunInterface.profile(engine, a_job, "UPLOAD");
            // The value is everything after the first '='. "self_defined_value=file_name=A1C1"
            // therefore sets "file_name=A1C1", and "self_defined_value=" sets an empty value.
            foreach (string l_set in a_settings.Split(';')) l_profile[l_set.Split('=')[0]] = l_set.Substring(l_set.IndexOf('=') + 1);
            return l_profile;
        }

        [Fact]
        public void uploadInterfaceLoadsTheRowsAfterTheHeaderWithTheSelfDefinedValues()
        {
            exec("DELETE FROM upload_interface_cash WHERE client_code LIKE 'T15%'");
            // A date line precedes the '|' header and a '---' line follows it. One client code is
            // quoted because it contains '|', and the file ends with an empty line.
            string l_file = file(".csv", "2026-03-02\nclient_code|ccy|amount\n---|---|---\nT15-C1|HKD|100.5\n\"T15|C2\"|USD|7\n\n");
            examples.RunInterface.run("UploadInterface", l_file, D);
            DataRowCollection l_rows = rows("SELECT * FROM upload_interface_cash WHERE client_code LIKE 'T15%' ORDER BY client_code");
            // Each row is expected to carry, after its three cells, the run date, the file name
            // without folder and the user demo.
            Assert.Equal(new object[] { "T15-C1", "HKD", 100.5m, D, Path.GetFileName(l_file), "demo" }, l_rows[0].ItemArray.Take(6));
            Assert.Equal("T15|C2", l_rows[1]["client_code"]);
            // Both rows are expected to share one upload_seq, one per loaded file.
            Assert.Equal(l_rows[0]["upload_seq"], l_rows[1]["upload_seq"]);
        }

        [Fact]
        public void uploadInterfaceReadsAPlainTextInItsEncodingAndAWorkbookFromItsStartRowIntoEachTable()
        {
            exec("DELETE FROM upload_interface_cash WHERE client_code LIKE 'T15%'");
            // column_seperator is the two characters backslash and t, while the file holds a real
            // tab. T15-陳 must come back intact from the big5 bytes.
            new UploadInterface().processFile(file(".txt", "client_code\tccy\nT15-陳\tHKD\n", "big5"), D, profile("UploadInterface",
                "file_type=TXT;parse_csv_instead_of_gembox=Y;column_seperator=\\t;encoding=big5;remove_first_row=N;remove_row=0;self_defined_value="));
            string l_book = workbook("Cash", new object[] { "as of", "", "" }, new object[] { "client_code", "ccy", "amount" },
                new object[] { "units", "", "" }, new object[] { "T15-X1", "USD", 2.5 }, new object[] { "T15-X2", "EUR", 3.0 });
            // start_row=5 keeps only T15-X2, and naming the table twice loads it twice.
            // file_name=A1C1 is expected to fill file_name from the first cell, "as of".
            new UploadInterface().processFile(l_book, D, profile("UploadInterface", "file_type=XLSX;remove_first_row=N;excel_header_row=2;remove_row=0;"
                + "start_row=5;upload_table_name=upload_interface_cash,upload_interface_cash;self_defined_value=file_name=A1C1"));
            DataRowCollection l_rows = rows("SELECT client_code, amount, file_name FROM upload_interface_cash WHERE client_code LIKE 'T15%' ORDER BY 1");
            Assert.Equal(new[] { "T15-X2", "T15-X2", "T15-陳" }, l_rows.Cast<DataRow>().Select(r => r[0]));
            Assert.Equal(new object[] { "T15-X2", 3m, "as of" }, l_rows[0].ItemArray);
        }

        [Fact]
        public void uploadInSqlInterfaceReplacesTheTableWithTheRowsOfTheFileOrSheet()
        {
            exec("INSERT INTO upload_insql_is (client_code) VALUES ('T15-OLD')");
            string l_file = file(".csv", "client_code;ccy;amount\nT15-I1;HKD;100.5\nT15-I2;USD;\n");
            exec("UPDATE Params_UploadExportFile SET from_path = @p0, column_seperator = ';' WHERE interface_id = 'UploadInSqlInterface'", l_file);
            examples.RunInterface.run("UploadInSqlInterface", l_file, D);
            DataRowCollection l_rows = rows("SELECT * FROM upload_insql_is ORDER BY client_code");
            // The T15-OLD row inserted before the run is gone, so the upload replaces the table's
            // contents.
            Assert.Equal(2, l_rows.Count);
            Assert.Equal(new object[] { l_file, "demo", "T15-I1", "HKD", 100.5m }, l_rows[0].ItemArray.Skip(2));
            Assert.Equal(DBNull.Value, l_rows[1]["amount"]);
            string l_book = workbook("Cash", new object[] { "client_code", "ccy", "amount" }, new object[] { "T15-W1", "HKD", 9.25 });
            // action_code is given the sheet's name, Cash.
            new UploadInSqlInterface().processFile(l_book, D, profile("UploadInSqlInterface", "from_path=" + l_book + ";action_code=Cash"));
            Assert.Equal(9.25m, rows("SELECT amount FROM upload_insql_is WHERE client_code = 'T15-W1'")[0][0]);
        }

        [Fact]
        public void uploadDBFInterfaceLoadsTheRecordsLeftUndeleted()
        {
            exec("DELETE FROM upload_dbf WHERE client LIKE 'T15%'");
            // 3 records of 31 bytes after a 129-byte header of 3 fields; the third is deleted
            string l_head = "\u0003\0\0\0\u0003\0\0\0\u0081\0\u001f\0" + new string('\0', 20);
            foreach (var (l_name, l_type, l_length, l_decimals) in new[] { ("CLIENT", 'C', 10, 0), ("AMOUNT", 'N', 12, 2), ("TRADE_DATE", 'D', 8, 0) })
                l_head += l_name.PadRight(11, '\0') + l_type + "\0\0\0\0" + (char)l_length + (char)l_decimals + new string('\0', 14);
            // iso-8859-1 writes each char as one byte, keeping the header's sizes. Client is
            // left-aligned in 10, amount right-aligned in 12, date 8: 30 bytes after the flag.
            // T15-D2 padded to 30 blanks the amount and date, so both are expected NULL.
            string l_file = file(".dbf", l_head + $"\r {"T15-D1",-10}{"1234.56",12}20260302 {"T15-D2",-30}*{"T15-DX",-10}{1,12}20260101\u001a", "iso-8859-1");
            examples.RunInterface.run("UploadDBFInterface", l_file, D);
            DataRowCollection l_rows = rows("SELECT client, amount, trade_date, upload_file, upload_user FROM upload_dbf WHERE client LIKE 'T15%' ORDER BY 1");
            Assert.Equal(2, l_rows.Count);
            Assert.Equal(new object[] { "T15-D1", 1234.56m, D, Path.GetFileName(l_file), "demo" }, l_rows[0].ItemArray);
            Assert.Equal(new object[] { "T15-D2", DBNull.Value, DBNull.Value }, l_rows[1].ItemArray.Take(3));
        }

        [Fact]
        public void uploadFileLinesStoresEachLineInOrder()
        {
            exec("DELETE FROM upload_file_lines");
            examples.RunInterface.run("UploadFileLines", file(".txt", "first\n\nthird, with a comma\n"), D);
            // The empty line is kept as its own row, and the comma is not a separator.
            Assert.Equal(new[] { "first", "", "third, with a comma" }, rows("SELECT line FROM upload_file_lines ORDER BY line_no").Cast<DataRow>().Select(r => r[0]));
        }

        [Fact]
        public void uploadExchangeFeeRateJoinsTheTiersOfARateLineByLine()
        {
            exec("DELETE FROM exchange_fee_rate WHERE exchg_code LIKE 'T15%'");
            string l_book = workbook("Rates", new object[] { "Exchange Code", "Currency", "Start Date", "Tier", "Exchange Fee Rate", "Stamp Duty Rate" },
                new object[] { "T15E", "HKD", D, "<=100:", "T1:0.0000565", "T1:0.1" }, new object[] { "T15E", "HKD", D, "<=200:", "T2:0.00005", "T2:0.1" },
                new object[] { "T15F", "USD", D, "<=999:", 0.00003, 0.0 });
            examples.RunInterface.run("UploadExchangeFeeRate", l_book, D);
            DataRowCollection l_rows = rows("SELECT * FROM exchange_fee_rate WHERE exchg_code LIKE 'T15%' ORDER BY exchg_code");
            // The two T15E lines share exchange, currency and start date, so they are expected as
            // one row with each column's tiers joined by CRLF. T15F's number comes back as text.
            Assert.Equal(new object[] { "T15E", "HKD", D, "<=100:\r\n<=200:", "T1:0.0000565\r\nT2:0.00005", "T1:0.1\r\nT2:0.1" }, l_rows[0].ItemArray);
            Assert.Equal("0.00003", l_rows[1]["Exchg_Fee_Rate"]);
        }

        static int sh(string a_command)
        {
            // The command is wrapped in double quotes, so commands passed here use only single
            // quotes.
            Process l_sh = Process.Start(new ProcessStartInfo("/bin/sh", "-c \"" + a_command + "\"") { UseShellExecute = false });
            l_sh.WaitForExit();
            return l_sh.ExitCode;
        }

        [Fact]
        public void uploadFileToSFTPYINSPutsTheGivenInstructionFileUnderItsOwnNameAndFailsWhenRefused()
        {
            // a private sshd (Debian's openssh-server) on a free port of 127.0.0.1, its own host key, a test user whose home is l_dir
            string l_dir = tempFile(""), l_from = Directory.CreateDirectory(l_dir + "/from").FullName, l_backup = Directory.CreateDirectory(l_dir + "/backup").FullName;
            // Two instruction files and one without YN_INST_, each holding its own name as
            // content.
            foreach (string l_name in new[] { "1", "2", "other" }) File.WriteAllText(l_from + "/epcloud_inst_header_" + (l_name == "other" ? "" : "YN_INST_") + l_name, l_name);
            // Port 0 lets the system pick a free port, released again for sshd to bind.
            TcpListener l_free = new TcpListener(IPAddress.Loopback, 0);
            l_free.Start();
            int l_port = ((IPEndPoint)l_free.LocalEndpoint).Port;
            l_free.Stop();
            File.WriteAllText(l_dir + "/sshd_config", "ListenAddress 127.0.0.1\nPort " + l_port + "\nHostKey " + l_dir + "/key\nPidFile " + l_dir + "/pid\nUsePAM no\n"
                + "PasswordAuthentication yes\nAllowUsers t15yins\nSubsystem sftp internal-sftp\nForceCommand internal-sftp\n");
            sh("userdel t15yins 2>/dev/null");
            // Creates the user with home l_dir and a password, gives it l_dir, and makes the host
            // key and the directory sshd needs to start.
            Assert.Equal(0, sh("useradd -M -d " + l_dir + " -s /usr/sbin/nologin t15yins && echo 't15yins:<SFTP_PASSWORD>' | chpasswd && chown t15yins " + l_dir
                + " && ssh-keygen -q -t ed25519 -N '' -f " + l_dir + "/key && mkdir -p /run/sshd"));
            // -D keeps sshd in the foreground so Kill stops it, -e logs to stderr, -f reads the
            // test config.
            Process l_sshd = Process.Start(new ProcessStartInfo("/usr/sbin/sshd", "-D -e -f " + l_dir + "/sshd_config") { UseShellExecute = false });
            try
            {
                // Waits until sshd accepts connections: up to 100 tries, 100 ms apart.
                for (int i = 0; i < 100; i++)
                    try { new TcpClient("127.0.0.1", l_port).Close(); break; } catch (SocketException) { Thread.Sleep(100); }
                exec("UPDATE Params_UploadExportFile SET host = '127.0.0.1', username = 't15yins', port = @p0, from_path = @p1, backup_path = @p2"
                    + " WHERE interface_id = 'UploadFileToSFTPYINS'", l_port, l_from, l_backup);
                examples.RunInterface.run("UploadFileToSFTPYINS", l_from + "/epcloud_inst_header_YN_INST_1", D);
                // The file is expected in the user's home as YN_INST_1, the name after the
                // epcloud_inst_header_ prefix. Only the named file is sent, and one backup copy is
                // kept.
                Assert.Equal("1", File.ReadAllText(l_dir + "/YN_INST_1"));
                Assert.False(File.Exists(l_dir + "/YN_INST_2") || File.Exists(l_dir + "/other"));
                Assert.Single(Directory.GetFiles(l_backup, "epcloud_inst_header_YN_INST_1_*"));
                exec("UPDATE Params_UploadExportFile SET username = 'nobody' WHERE interface_id = 'UploadFileToSFTPYINS'");
                // nobody is not in AllowUsers, so the refused login must surface as an exception.
                Assert.ThrowsAny<Exception>(() => examples.RunInterface.run("UploadFileToSFTPYINS", l_from + "/epcloud_inst_header_YN_INST_2", D));
            }
            finally
            {
                // Stops sshd and removes the user even after a failed assert.
                l_sshd.Kill();
                l_sshd.WaitForExit();
                sh("userdel t15yins");
            }
        }
    }
}
