// Stand-in for the OLE DB dBASE provider (Microsoft.Jet.OLEDB.4.0, "dBASE IV"), which this machine lacks:
// the table of a "SELECT * FROM [file]" over a connection string whose Data Source is the file's folder.
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace stubs
{
    public static class OleDbDbf
    {
        /// <summary>
        /// The rows of the DBF file that a_sql names (".dbf" added when it has no extension) in the folder
        /// that a_connectionString names, deleted records left out, as the provider gives them:
        /// N and F fields as double, D as DateTime, L as bool, the others as text; blank values are null.
        /// </summary>
        public static DataTable fill(string a_connectionString, string a_sql)
        {
            string l_folder = Regex.Match(a_connectionString, @"Data Source=([^;]*)", RegexOptions.IgnoreCase).Groups[1].Value;
            string l_name = Regex.Match(a_sql, @"\bFROM\s+\[?([^\]]+?)\]?\s*$", RegexOptions.IgnoreCase).Groups[1].Value;
            string l_path = Path.Combine(l_folder, Path.HasExtension(l_name) ? l_name : l_name + ".dbf");
            byte[] l_bytes = File.ReadAllBytes(l_path);
            int l_records = BitConverter.ToInt32(l_bytes, 4), l_headerLength = BitConverter.ToInt16(l_bytes, 8), l_recordLength = BitConverter.ToInt16(l_bytes, 10);

            DataTable l_table = new DataTable(Path.GetFileNameWithoutExtension(l_path));
            for (int p = 32; l_bytes[p] != 0x0D; p += 32)
            {
                char l_type = (char)l_bytes[p + 11];
                DataColumn l_column = l_table.Columns.Add(Encoding.ASCII.GetString(l_bytes, p, 11).Split('\0')[0],
                    l_type == 'N' || l_type == 'F' ? typeof(double) : l_type == 'D' ? typeof(DateTime) : l_type == 'L' ? typeof(bool) : typeof(string));
                l_column.ExtendedProperties["length"] = (int)l_bytes[p + 16];
            }
            for (int r = 0; r < l_records; r++)
            {
                int p = l_headerLength + r * l_recordLength;
                if (l_bytes[p++] == '*') continue;
                DataRow l_row = l_table.NewRow();
                foreach (DataColumn l_column in l_table.Columns)
                {
                    int l_length = (int)l_column.ExtendedProperties["length"];
                    string l_raw = Encoding.Default.GetString(l_bytes, p, l_length), l_text = l_raw.Trim();
                    p += l_length;
                    if (l_text.Length == 0 || l_text == "?") continue;
                    if (l_column.DataType == typeof(double)) l_row[l_column] = double.Parse(l_text, CultureInfo.InvariantCulture);
                    else if (l_column.DataType == typeof(DateTime)) l_row[l_column] = DateTime.ParseExact(l_text, "yyyyMMdd", CultureInfo.InvariantCulture);
                    else if (l_column.DataType == typeof(bool)) l_row[l_column] = "TtYy".IndexOf(l_text[0]) >= 0;
                    else l_row[l_column] = l_raw.TrimEnd();
                }
                l_table.Rows.Add(l_row);
            }
            return l_table;
        }
    }
}
