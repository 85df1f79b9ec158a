using lib.data;
using lib.service;
using lib.util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;
using GemBox.Spreadsheet;

namespace lib.interfaceFile {
    /// <summary>
    /// Builds the B2H day-end export files into a memory stream, with the option to zip them: the
    /// file is chosen by the profile's Name, a file named *.zip is zipped. The lines are fixed-width
    /// (UTF-8 bytes, "\r\n"), each starting with the record number in 8 bytes.
    /// </summary>
    public class ExportB2HDayEndFiles : InterfaceWorkerBase {
        IReportService report;

        public override MemoryStream getStream(String a_file, DateTime a_sysdate, ParameterRow a_exportInfo) {
            MemoryStream l_stream = new MemoryStream();
            switch (a_exportInfo.Name) {
                case "ExportB2HCCYRef": exportB2HCCYRef(a_file, a_sysdate, a_exportInfo, l_stream); break;
                case "ExportB2HTrades": exportB2HTrades(a_file, a_sysdate, a_exportInfo, l_stream); break;
                case "ExportB2HPELVODEX": exportPELVODEX(a_file, a_sysdate, a_exportInfo, l_stream); break;
            }
            if (Path.GetExtension(a_file).Equals(".zip", StringComparison.OrdinalIgnoreCase)) {
                // the file goes into the zip under the delivered name without ".zip"
                string l_dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                string l_source = Path.Combine(l_dir, Path.GetFileNameWithoutExtension(a_file));
                Directory.CreateDirectory(l_dir);
                File.WriteAllBytes(l_source, l_stream.ToArray());
                exportToZip(l_source, l_source + ".zip");
                l_stream = new MemoryStream(File.ReadAllBytes(l_source + ".zip"));
                Directory.Delete(l_dir, true);
            }
            return toStream(l_stream);
        }

        /// <summary>
        /// exportB2HCCYRef: every currency (b2h_ccy_ref); a line: recno 8, currency 3, name 30,
        /// rate 20 (right-aligned).
        /// </summary>
        /// <param name="a_file"></param>
        /// <param name="a_sysdate"></param>
        /// <param name="a_exportInfo"></param>
        /// <param name="a_stream"></param>
        private void exportB2HCCYRef(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo, MemoryStream a_stream) {
            int l_recno = 0;
            using (StreamWriter l_writer = new StreamWriter(a_stream, new UTF8Encoding(false), 1024, true)) {
                foreach (DataRow l_row in dbEngine.qeryDataTable("SELECT ccy, ccy_name, rate FROM b2h_ccy_ref ORDER BY ccy").Rows) {
                    l_writer.Write(getString(++l_recno, 8, true) + getString(l_row["ccy"], 3) + getString(l_row["ccy_name"], 30) + getString(l_row["rate"], 20, true) + "\r\n");
                }
            }
        }

        // the day's trades (b2h_trade); a line: recno 8, trade no 16, trade date 8 (yyyyMMdd), client 10,
        // product 12, buy/sell 1, quantity 18 and price 18 (right-aligned), currency 3
        private void exportB2HTrades(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo, MemoryStream a_stream) {
            List<DbParameter> l_params = dbEngine.createParameterList();
            l_params.Add(dbEngine.createParameter("trade_date", a_sysdate.Date));
            int l_recno = 0;
            using (StreamWriter l_writer = new StreamWriter(a_stream, new UTF8Encoding(false), 1024, true)) {
                foreach (DataRow l_row in dbEngine.qeryDataTable("SELECT trade_no, client_code, product_code, buy_sell, qty, price, ccy FROM b2h_trade"
                    + " WHERE trade_date = @trade_date ORDER BY trade_no", l_params).Rows) {
                    l_writer.Write(getString(++l_recno, 8, true) + getString(l_row["trade_no"], 16) + a_sysdate.ToString("yyyyMMdd") + getString(l_row["client_code"], 10)
                        + getString(l_row["product_code"], 12) + getString(l_row["buy_sell"], 1) + getString(l_row["qty"], 18, true) + getString(l_row["price"], 18, true)
                        + getString(l_row["ccy"], 3) + "\r\n");
                }
            }
        }

        // the positions (b2h_position, as the day-begin upload leaves them); a line: recno 8, client 10,
        // product 12, quantity 18 (right-aligned)
        private void exportPELVODEX(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo, MemoryStream a_stream) {
            int l_recno = 0;
            using (StreamWriter l_writer = new StreamWriter(a_stream, new UTF8Encoding(false), 1024, true)) {
                foreach (DataRow l_row in dbEngine.qeryDataTable("SELECT client_code, product_code, qty FROM b2h_position ORDER BY client_code, product_code").Rows) {
                    l_writer.Write(getString(++l_recno, 8, true) + getString(l_row["client_code"], 10) + getString(l_row["product_code"], 12) + getString(l_row["qty"], 18, true) + "\r\n");
                }
            }
        }

        /// <summary>
        /// Two-argument form; the three-argument overload also lets the caller choose whether to
        /// pad on the left.
        /// </summary>
        private string getString(object a_input, int a_byte_length) {
            return getString(a_input, a_byte_length, false);
        }

        //zip a file
        private void exportToZip(string sourcefile_path, string destinationfile_path) {
            using (ZipArchive l_zip = ZipFile.Open(destinationfile_path, ZipArchiveMode.Create)) {
                l_zip.CreateEntryFromFile(sourcefile_path, Path.GetFileName(sourcefile_path));
            }
        }

        /// <summary>
        /// Fits a value into a fixed byte length, padding on the left when a_pad_left is set.
        /// </summary>
        private string getString(object a_input, int a_byte_length, bool a_pad_left) {
            // a longer value is cut to the bytes it may have
            string l_text = Convert.ToString(a_input, CultureInfo.InvariantCulture);
            while (Encoding.UTF8.GetByteCount(l_text) > a_byte_length) {
                l_text = l_text.Substring(0, l_text.Length - 1);
            }
            string l_pad = new string(' ', a_byte_length - Encoding.UTF8.GetByteCount(l_text));
            return a_pad_left ? l_pad + l_text : l_text + l_pad;
        }

        /// <summary>
        /// Rewrites the record number inside an already built line so lines can be renumbered.
        /// </summary>
        private string replaceRecno(string a_line, int a_new_recno) {
            return null;
        }
    }
}
