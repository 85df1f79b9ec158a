using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using lib.service;

namespace lib.util
{
    /// <summary>
    /// Delimited text files (CSV and the like) to and from DataTables.
    /// Reading: the column separator (default ","), the text qualifier (default '"'; a qualified
    /// cell may hold separators, doubled qualifiers and line breaks), the header lines to skip and
    /// the column definition (names separated by "," ";" "|" or line breaks). The columns are the
    /// definition's names, else the last header line's names, else "A", "B", "C"... as
    /// StringUtils.numberToColumnString gives them. Blank lines are skipped.
    /// Writing: one line a row ("\r\n"), UTF-8, the column names first only when a header line
    /// is set; a cell holding the separator, the qualifier or a line break is qualified.
    /// </summary>
    public class CSVUtil
    {
        private string l_separator = ",";
        private char l_qualifier = '"';
        private int l_headerLines = 0;

        public string import_file { get; set; }
        public string import_table { get; set; }
        public string colDefinition { get; set; }
        public string export_file { get; set; }
        public DataTable export_table { get; set; }

        /// <summary>The column separator; empty or null keeps the comma, "\t" (two characters) is a tab.</summary>
        public void setColumnSeperator(string a_separator)
        {
            if (string.IsNullOrEmpty(a_separator))
            {
                l_separator = ",";
            }
            else
            {
                l_separator = a_separator == "\\t" ? "\t" : a_separator;
            }
        }

        /// <summary>The text qualifier (its first character); empty or null keeps the double quote.</summary>
        public void setStrText(string a_text)
        {
            l_qualifier = string.IsNullOrEmpty(a_text) ? '"' : a_text[0];
        }

        /// <summary>
        /// The header lines: "Y" (or "YES", "TRUE") one, "N" (or "NO", "FALSE", empty, null) none,
        /// a number that many.
        /// </summary>
        public void setHeaderLine(string a_headerLine)
        {
            string l_value = (a_headerLine ?? "").Trim().ToUpperInvariant();
            int l_lines;
            if (l_value == "" || l_value == "N" || l_value == "NO" || l_value == "FALSE")
            {
                l_headerLines = 0;
            }
            else if (l_value == "Y" || l_value == "YES" || l_value == "TRUE")
            {
                l_headerLines = 1;
            }
            else if (int.TryParse(l_value, NumberStyles.Integer, CultureInfo.InvariantCulture, out l_lines) && l_lines >= 0)
            {
                l_headerLines = l_lines;
            }
            else
            {
                throw new ArgumentException("header line must be Y, N or a number of lines: " + a_headerLine);
            }
        }

        /// <summary>
        /// An empty table named import_table with the columns of the definition or, without one,
        /// of the file's last header line; every column is a string column.
        /// </summary>
        public DataTable createColDefinationTable()
        {
            DataTable l_table = new DataTable(import_table ?? "");
            string[] l_names = null;
            if (!string.IsNullOrWhiteSpace(colDefinition))
            {
                l_names = colDefinition.Split(new char[] { ',', ';', '|', '\r', '\n' });
                if (l_names.Length > 0 && l_names[l_names.Length - 1].Trim() == "")
                {
                    Array.Resize(ref l_names, l_names.Length - 1);
                }
            }
            else if (l_headerLines > 0)
            {
                using (TextReader l_reader = openImportFile())
                {
                    for (int i = 0; i < l_headerLines; i++)
                    {
                        string[] l_cells = readRecord(l_reader, l_separator, l_qualifier);
                        if (l_cells == null)
                        {
                            break;
                        }
                        l_names = l_cells;
                    }
                }
            }
            if (l_names != null)
            {
                foreach (string l_name in l_names)
                {
                    addColumn(l_table, l_name.Trim());
                }
            }
            return l_table;
        }

        /// <summary>
        /// Adds the data lines of import_file (the header lines skipped) to the table, adding a
        /// column for each cell beyond the table's columns. Returns the number of rows added.
        /// </summary>
        public int importToTable(DataTable a_table)
        {
            int l_count = 0;
            using (TextReader l_reader = openImportFile())
            {
                for (int i = 0; i < l_headerLines; i++)
                {
                    if (readRecord(l_reader, l_separator, l_qualifier) == null)
                    {
                        return 0;
                    }
                }
                string[] l_cells;
                while ((l_cells = readRecord(l_reader, l_separator, l_qualifier)) != null)
                {
                    if (l_cells.Length == 1 && l_cells[0].Trim().Length == 0)
                    {
                        continue;
                    }
                    while (a_table.Columns.Count < l_cells.Length)
                    {
                        addColumn(a_table, StringUtils.numberToColumnString(a_table.Columns.Count));
                    }
                    DataRow l_row = a_table.NewRow();
                    for (int i = 0; i < l_cells.Length; i++)
                    {
                        l_row[i] = toColumnValue(l_cells[i], a_table.Columns[i].DataType);
                    }
                    a_table.Rows.Add(l_row);
                    l_count++;
                }
            }
            return l_count;
        }

        /// <summary>
        /// Reads import_file into a table (createColDefinationTable, importToTable) and stores its
        /// rows in the database table import_table; the columns are matched by name. Returns the
        /// number of rows stored.
        /// </summary>
        public int importAllToTable()
        {
            if (string.IsNullOrEmpty(import_table))
            {
                throw new InvalidOperationException("import_table is not set");
            }
            DataTable l_table = createColDefinationTable();
            importToTable(l_table);
            IDBEngine l_engine = ObjectRepository.getServerService(ServiceNames.DB_ENGINE) as IDBEngine;
            return l_engine.bulkCopyData(l_table, import_table);
        }

        /// <summary>Writes export_table to export_file.</summary>
        public void exportTable()
        {
            File.WriteAllBytes(export_file, toBytes(export_table));
        }

        /// <summary>
        /// Writes the check line of export_table to "export_file.header": the number of rows and
        /// the MD5 (hex) of the table as exportTable writes it, separated by the column separator.
        /// </summary>
        public void exportTableChksum()
        {
            byte[] l_bytes = toBytes(export_table);
            string l_checksum;
            using (MD5 l_md5 = MD5.Create())
            {
                l_checksum = BitConverter.ToString(l_md5.ComputeHash(l_bytes)).Replace("-", "");
            }
            int l_rows = export_table == null ? 0 : export_table.Rows.Count;
            File.WriteAllText(export_file + ".header",
                l_rows.ToString(CultureInfo.InvariantCulture) + l_separator + l_checksum + "\r\n", new UTF8Encoding(false));
        }

        /// <summary>
        /// The table as the file exportTable writes, in a stream at position 0; a_blankFile tells
        /// that the table has no rows.
        /// </summary>
        public MemoryStream generateStreamFromTable(DataTable a_table, out bool a_blankFile)
        {
            a_blankFile = a_table == null || a_table.Rows.Count == 0;
            byte[] l_bytes = toBytes(a_table);
            MemoryStream l_stream = new MemoryStream();
            l_stream.Write(l_bytes, 0, l_bytes.Length);
            l_stream.Position = 0;
            return l_stream;
        }

        private TextReader openImportFile()
        {
            if (string.IsNullOrEmpty(import_file))
            {
                throw new InvalidOperationException("import_file is not set");
            }
            FileStream l_file = new FileStream(import_file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            return new StreamReader(l_file, Encoding.UTF8, true);
        }

        private static void addColumn(DataTable a_table, string a_name)
        {
            string l_name = a_name;
            for (int i = 1; l_name.Length > 0 && a_table.Columns.Contains(l_name); i++)
            {
                l_name = a_name + i.ToString(CultureInfo.InvariantCulture);
            }
            // a blank name gets the table's own default name ("Column1"...)
            a_table.Columns.Add(l_name, typeof(string));
        }

        private static object toColumnValue(string a_text, Type a_type)
        {
            if (a_type == typeof(string) || a_type == typeof(object))
            {
                return a_text;
            }
            if (a_text.Trim().Length == 0)
            {
                return DBNull.Value;
            }
            return Convert.ChangeType(a_text.Trim(), a_type, CultureInfo.InvariantCulture);
        }

        private byte[] toBytes(DataTable a_table)
        {
            StringBuilder l_text = new StringBuilder();
            if (a_table != null)
            {
                if (l_headerLines > 0)
                {
                    for (int i = 0; i < a_table.Columns.Count; i++)
                    {
                        if (i > 0)
                        {
                            l_text.Append(l_separator);
                        }
                        l_text.Append(qualify(a_table.Columns[i].ColumnName));
                    }
                    l_text.Append("\r\n");
                }
                foreach (DataRow l_row in a_table.Rows)
                {
                    for (int i = 0; i < a_table.Columns.Count; i++)
                    {
                        if (i > 0)
                        {
                            l_text.Append(l_separator);
                        }
                        l_text.Append(qualify(formatValue(l_row[i])));
                    }
                    l_text.Append("\r\n");
                }
            }
            return new UTF8Encoding(false).GetBytes(l_text.ToString());
        }

        private string qualify(string a_text)
        {
            if (a_text.Contains(l_separator) || a_text.IndexOf(l_qualifier) >= 0 || a_text.IndexOf('\r') >= 0 || a_text.IndexOf('\n') >= 0)
            {
                string l_q = l_qualifier.ToString();
                return l_q + a_text.Replace(l_q, l_q + l_q) + l_q;
            }
            return a_text;
        }

        private static string formatValue(object a_value)
        {
            if (a_value == null || a_value == DBNull.Value)
            {
                return "";
            }
            if (a_value is DateTime l_date)
            {
                return l_date.TimeOfDay == TimeSpan.Zero
                    ? l_date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                    : l_date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            if (a_value is IFormattable l_formattable)
            {
                return l_formattable.ToString(null, CultureInfo.InvariantCulture);
            }
            return a_value.ToString();
        }

        /// <summary>
        /// The next record of the reader split into cells, or null at the end. A qualified cell
        /// may go on over line breaks; a doubled qualifier inside one is one qualifier.
        /// </summary>
        internal static string[] readRecord(TextReader a_reader, string a_separator, char a_qualifier)
        {
            string l_line = a_reader.ReadLine();
            if (l_line == null)
            {
                return null;
            }
            List<string> l_cells = new List<string>();
            StringBuilder l_cell = new StringBuilder();
            bool l_quoted = false;
            int l_pos = 0;
            while (true)
            {
                if (l_pos >= l_line.Length)
                {
                    string l_next = l_quoted ? a_reader.ReadLine() : null;
                    if (l_next == null)
                    {
                        break;
                    }
                    l_cell.Append("\n");
                    l_line = l_next;
                    l_pos = 0;
                    continue;
                }
                char l_char = l_line[l_pos];
                if (l_quoted)
                {
                    if (l_char == a_qualifier && l_pos + 1 < l_line.Length && l_line[l_pos + 1] == a_qualifier)
                    {
                        l_cell.Append(a_qualifier);
                        l_pos += 2;
                    }
                    else
                    {
                        if (l_char == a_qualifier)
                        {
                            l_quoted = false;
                        }
                        else
                        {
                            l_cell.Append(l_char);
                        }
                        l_pos++;
                    }
                }
                else if (l_char == a_qualifier && l_cell.Length == 0)
                {
                    l_quoted = true;
                    l_pos++;
                }
                else if (string.CompareOrdinal(l_line, l_pos, a_separator, 0, a_separator.Length) == 0)
                {
                    l_cells.Add(l_cell.ToString());
                    l_cell.Clear();
                    l_pos += a_separator.Length;
                }
                else
                {
                    l_cell.Append(l_char);
                    l_pos++;
                }
            }
            l_cells.Add(l_cell.ToString());
            return l_cells.ToArray();
        }
    }
}
