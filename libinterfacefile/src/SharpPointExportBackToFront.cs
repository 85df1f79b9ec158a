/*
 * Writes the sharppoint_back_to_front positions for a_sysdate as fixed-length lines and returns
 * them as UTF-8 bytes. The rows are grouped by acc_no into one cloned table per account. Each row
 * is then written as account (10), product_code (16) and qty (18), with widths measured in UTF-8
 * bytes by fixLengthString, and the line ends in CRLF.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.IO;
using lib.data;
using lib.util;
using lib.service;
using lib.bo;

namespace lib.interfacefile
{
    class SharpPointExportBackToFront : InterfaceWorkerBase
    {
        public override MemoryStream getStream(string a_file,
                        DateTime a_sysdate,
                        ParameterRow a_exportInfo)
        {
            var l_params = dbEngine.createParameterList();
            l_params.Add(dbEngine.createParameter("position_date", a_sysdate.Date));
            DataTable l_positions = dbEngine.qeryDataTable("SELECT acc_no, product_code, qty FROM sharppoint_back_to_front"
                + " WHERE position_date = @position_date ORDER BY acc_no, product_code", l_params);
            // one fixed-length line a position, the positions of each account together
            StringBuilder l_text = new StringBuilder();
            foreach (KeyValuePair<string, DataTable> l_account in convertDataTableToDictionary(l_positions, "acc_no"))
            {
                foreach (DataRow l_row in l_account.Value.Rows)
                {
                    // qty uses the invariant culture, so 1500.5 is written as 1500.5 followed by
                    // 12 spaces.
                    l_text.Append(fixLengthString(l_account.Key, 10, ' ', Encoding.UTF8))
                        .Append(fixLengthString(Convert.ToString(l_row["product_code"]), 16, ' ', Encoding.UTF8))
                        .Append(fixLengthString(Convert.ToString(l_row["qty"], System.Globalization.CultureInfo.InvariantCulture), 18, ' ', Encoding.UTF8))
                        .Append("\r\n");
                }
            }
            return new MemoryStream(Encoding.UTF8.GetBytes(l_text.ToString()));
        }

        private Dictionary<string, DataTable> convertDataTableToDictionary(DataTable dtIn, string keyField)
        {
            Dictionary<string, DataTable> l_groups = new Dictionary<string, DataTable>();
            foreach (DataRow l_row in dtIn.Rows)
            {
                string l_key = Convert.ToString(l_row[keyField]);
                if (!l_groups.ContainsKey(l_key))
                    l_groups[l_key] = dtIn.Clone();
                l_groups[l_key].ImportRow(l_row);
            }
            return l_groups;
        }

        /// <summary>
        /// Pads data with padChar to a fixed length measured with the given Encoding, so
        /// multi-byte characters count by their encoded size.
        /// </summary>
        private string fixLengthString(string data, int length, char padChar, Encoding encode)
        {
            // Null becomes empty, which gives a field of padding only.
            string l_text = data ?? "";
            // Characters are dropped from the end until the encoded size fits. A multi-byte
            // character that crosses the limit goes whole: eight ASCII letters plus one 3-byte
            // character make 11 bytes, which is cut back to 8 and padded with 2 spaces.
            while (encode.GetByteCount(l_text) > length)
                l_text = l_text.Substring(0, l_text.Length - 1);
            return l_text + new string(padChar, length - encode.GetByteCount(l_text));
        }

    } // end of class SharpPointExportBackToFront
} // end of namespace
