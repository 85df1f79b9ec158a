using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using lib.data;
using lib.report;
using lib.service;
using lib.util;

namespace lib.interfaceFile
{
    /// <summary>
    /// Export worker for client-identifier files. Report output can be plain or have affiliates
    /// merged in. The file is chosen by the profile's Name; its lines are fixed-width (UTF-8 bytes,
    /// "\r\n"), each starting with the record number in 8 bytes; a file named *.zip is zipped.
    /// </summary>
    public class ExportBCAN : InterfaceWorkerBase
    {
        private IReportService report = null;

        /// <summary>
        /// getStream
        /// 輸出 BCAN Report
        /// </summary>
        /// <param name="a_file">file name, ex: 10001_201009</param>
        /// <param name="a_sysdate">system date time</param>
        /// <param name="a_exportInfo">export control data</param>
        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            MemoryStream l_stream = new MemoryStream();
            switch (a_exportInfo.Name)
            {
                case "ExportBCANMAPP": exportBCANMAPP(a_file, a_sysdate, a_exportInfo, l_stream, false); break;
                case "ExportBCANMAPPAffiliate": exportBCANMAPP(a_file, a_sysdate, a_exportInfo, l_stream, true); break;
                case "ExportBCANPELVODEX": exportPELVODEX(a_file, a_sysdate, a_exportInfo, l_stream); break;
                case "ExportBCANClientType": exportClientType(a_file, a_sysdate, a_exportInfo, l_stream); break;
            }
            if (Path.GetExtension(a_file).Equals(".zip", StringComparison.OrdinalIgnoreCase))
            {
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

        #region ExportFunctionBCAN
        /// <summary>
        /// When a_merge_affiliate is true, affiliate records are written into the same stream: the
        /// lines of the affiliates' MAPP files (bcan_affiliate_file), numbered on after ours.
        /// A line: recno 8, BCAN 10 (right-aligned), ID type 2, ID country 2, ID number 20, name 60.
        /// </summary>
        private void exportBCANMAPP(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo, MemoryStream a_stream, bool a_merge_affiliate)
        {
            int l_recno = 0;
            using (StreamWriter l_writer = new StreamWriter(a_stream, new UTF8Encoding(false), 1024, true))
            {
                foreach (DataRow l_row in dbEngine.qeryDataTable("SELECT bcan, id_type, id_country, id_no, client_name FROM bcan_mapping ORDER BY bcan").Rows)
                {
                    l_writer.Write(getString(++l_recno, 8, true) + getString(l_row["bcan"], 10, true) + getString(l_row["id_type"], 2)
                        + getString(l_row["id_country"], 2) + getString(l_row["id_no"], 20) + getString(l_row["client_name"], 60) + "\r\n");
                }
                if (a_merge_affiliate)
                {
                    foreach (DataRow l_row in dbEngine.qeryDataTable("SELECT line_text FROM bcan_affiliate_file WHERE type = 'MAPP' ORDER BY file_name, line_no").Rows)
                    {
                        l_writer.Write(replaceRecno(l_row["line_text"].ToString(), ++l_recno) + "\r\n");
                    }
                }
            }
        }
        #endregion

        /// <summary>A line: recno 8, client code 20, BCAN 10 (right-aligned).</summary>
        private void exportPELVODEX(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo, MemoryStream a_stream)
        {
            int l_recno = 0;
            using (StreamWriter l_writer = new StreamWriter(a_stream, new UTF8Encoding(false), 1024, true))
            {
                foreach (DataRow l_row in dbEngine.qeryDataTable("SELECT client_code, bcan FROM bcan_mapping ORDER BY client_code").Rows)
                {
                    l_writer.Write(getString(++l_recno, 8, true) + getString(l_row["client_code"], 20) + getString(l_row["bcan"], 10, true) + "\r\n");
                }
            }
        }

        /// <summary>A line: recno 8, BCAN 10 (right-aligned), client type 2.</summary>
        private void exportClientType(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo, MemoryStream a_stream)
        {
            int l_recno = 0;
            using (StreamWriter l_writer = new StreamWriter(a_stream, new UTF8Encoding(false), 1024, true))
            {
                foreach (DataRow l_row in dbEngine.qeryDataTable("SELECT m.bcan, t.client_type FROM bcan_mapping m JOIN bcan_client_type t ON t.client_code = m.client_code ORDER BY m.bcan").Rows)
                {
                    l_writer.Write(getString(++l_recno, 8, true) + getString(l_row["bcan"], 10, true) + getString(l_row["client_type"], 2) + "\r\n");
                }
            }
        }

        /// <summary>
        /// Fixed-width field of a_byte_length bytes. The three-argument overload adds a choice of
        /// padding side.
        /// </summary>
        private string getString(Object a_input, int a_byte_length)
        {
            return getString(a_input, a_byte_length, false);
        }

        private void exportToZip(string sourcefile_path, string destinationfile_path)
        {
            using (ZipArchive l_zip = ZipFile.Open(destinationfile_path, ZipArchiveMode.Create))
            {
                l_zip.CreateEntryFromFile(sourcefile_path, Path.GetFileName(sourcefile_path));
            }
        }

        /// <summary>
        /// With a_pad_left set, padding goes before the value, for right-aligned fields.
        /// </summary>
        private string getString(Object a_input, int a_byte_length, bool a_pad_left)
        {
            // a longer value is cut to the bytes it may have
            string l_text = Convert.ToString(a_input, CultureInfo.InvariantCulture);
            while (Encoding.UTF8.GetByteCount(l_text) > a_byte_length)
            {
                l_text = l_text.Substring(0, l_text.Length - 1);
            }
            string l_pad = new string(' ', a_byte_length - Encoding.UTF8.GetByteCount(l_text));
            return a_pad_left ? l_pad + l_text : l_text + l_pad;
        }

        /// <summary>
        /// Rewrites the record number inside a line that is already formatted, so renumbering after
        /// a merge keeps every other field as it is.
        /// </summary>
        private string replaceRecno(string a_line, int a_new_recno)
        {
            return getString(a_new_recno, 8, true) + a_line.Substring(Math.Min(8, a_line.Length));
        }
    }
}
