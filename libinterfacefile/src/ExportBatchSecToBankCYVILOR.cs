/*
 * Writes one transaction date's outbound cash movements (cash_in_out rows with in_out 'O') as a
 * comma-separated batch file and returns the bytes of the requested file. The date comes from
 * getDateLookup, in which the database shifts a_sysdate by sql_param_value days. The rows are
 * taken in ref_no order and each becomes one CRLF-ended line of date, reference, client, bank
 * account, currency and amount. When a_file ends in .zip, the lines go to a .txt file of the same
 * name and exportToZip packs that file into the zip.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using lib.data;
using System.IO.Compression;

namespace lib.interfacefile
{
    class ExportBatchSecToBankCYVILOR : InterfaceWorkerBase
    {
        public override MemoryStream getStream(string a_file,
                        DateTime a_sysdate,
                        ParameterRow a_exportInfo)
        {
            var l_params = dbEngine.createParameterList();
            // sql_param_value is parsed as an integer day offset. A value of 0 keeps a_sysdate
            // itself, and a non-integer throws before any query runs.
            l_params.Add(dbEngine.createParameter("txn_date", getDateLookup(a_sysdate, a_exportInfo.get("sql_param_value"))));
            DataTable l_table = dbEngine.qeryDataTable("SELECT txn_date, ref_no, client_code, bank_acct_no, ccy, amount FROM cash_in_out"
                + " WHERE txn_date = @txn_date AND in_out = 'O' ORDER BY ref_no", l_params);
            StringBuilder l_text = new StringBuilder();
            foreach (DataRow l_row in l_table.Rows)
            {
                l_text.Append(string.Join(",", Convert.ToDateTime(l_row["txn_date"]).ToString("yyyyMMdd"), l_row["ref_no"], l_row["client_code"],
                    l_row["bank_acct_no"], l_row["ccy"], convertDecimal(Convert.ToDecimal(l_row["amount"])))).Append("\r\n");
            }
            // a file asked for as .zip holds the batch file, zipped
            string l_batch_file = Path.GetExtension(a_file).ToLower() == ".zip" ? Path.ChangeExtension(a_file, ".txt") : a_file;
            File.WriteAllText(l_batch_file, l_text.ToString());
            if (l_batch_file != a_file)
                exportToZip(l_batch_file, a_file);
            // The result is whatever a_file holds on disk, either the zip or the plain text.
            return new MemoryStream(File.ReadAllBytes(a_file));
        }

        private string convertDecimal(
            decimal a_decimal)
        {
            // Two decimals with '.' whatever the server locale, so 25.5 becomes 25.50.
            return a_decimal.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public DateTime getDateLookup(DateTime a_buss_date, string a_sql_param_value)
        {
            var l_params = dbEngine.createParameterList();
            l_params.Add(dbEngine.createParameter("days", int.Parse(a_sql_param_value, CultureInfo.InvariantCulture)));
            l_params.Add(dbEngine.createParameter("buss_date", a_buss_date.Date));
            return Convert.ToDateTime(dbEngine.qeryDataTable("SELECT DATEADD(day, @days, @buss_date) AS l_date", l_params).Rows[0]["l_date"]);
        }

        private void exportToZip(string sourcefile_path, string destinationfile_path)
        {
            // The delete is needed because Create mode will not open an existing file. The single
            // entry keeps the .txt file's name.
            File.Delete(destinationfile_path);
            using (ZipArchive l_zip = ZipFile.Open(destinationfile_path, ZipArchiveMode.Create))
            {
                l_zip.CreateEntryFromFile(sourcefile_path, Path.GetFileName(sourcefile_path));
            }
        }
    } // end of class ExportBatchSecToBankCYVILOR
} // end of namespace
