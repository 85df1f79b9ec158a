// Stand-in for SQL Server: the given SQL is T-SQL, and MariaDB runs it here. This turns the idioms
// that the jobs' SQL really uses into MariaDB's before it runs; the SQL in the code stays as written.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace stubs
{
    /// <summary>
    /// Turns a T-SQL statement into MariaDB's: rewrite applies regex steps in a fixed order;
    /// function and splitArgs track parentheses and single quotes so commas inside quotes or nested
    /// calls don't split arguments; fileSource swaps an OLE DB file source for an inline SELECT ...
    /// UNION ALL of literals from the file's rows. T-SQL that no step matches passes through as
    /// written.
    /// </summary>
    public static class TSqlToMariaDb
    {
        public static string rewrite(string a_sql)
        {
            string l_sql = a_sql.Trim();
            Match l_exec = Regex.Match(l_sql, @"^exec(ute)?\s+([\w.]+)\s*(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (l_exec.Success)
            {
                List<string> l_args = new List<string>();
                // Named arguments lose their @name = part and are passed by position, so they must
                // come in the procedure's order, unlike SQL Server, which matches them by name.
                foreach (string l_arg in splitArgs(l_exec.Groups[3].Value))
                    if (l_arg.Trim().Length > 0) l_args.Add(Regex.Replace(l_arg.Trim(), @"^@\w+\s*=\s*", ""));
                l_sql = "CALL " + l_exec.Groups[2].Value + "(" + string.Join(", ", l_args) + ")";
            }
            l_sql = Regex.Replace(l_sql, @"\bdbo\.", "", RegexOptions.IgnoreCase);
            // Bracketed names holding characters other than letters, digits, underscores and
            // spaces keep their brackets here, though SQL Server accepts them.
            l_sql = Regex.Replace(l_sql, @"\[(\w[\w ]*)\]", "`$1`");
            l_sql = Regex.Replace(l_sql, @"(?<!@)\bSYSDATE\b(?!\s*\()", "SYSDATE()", RegexOptions.IgnoreCase);
            l_sql = Regex.Replace(l_sql, @"\bGETDATE\(\)\s*([+-])\s*(\d+)", "DATE_ADD(GETDATE(), INTERVAL $1$2 DAY)", RegexOptions.IgnoreCase);
            l_sql = Regex.Replace(l_sql, @"\bFROM\s+DUAL\b", "", RegexOptions.IgnoreCase);
            l_sql = Regex.Replace(l_sql, @"\bRAISE\s+EXCEPTION\s+using\s+ERRCODE\s*=\s*('[^']*')\s*,\s*'([^']*)'\s*,\s*'([^']*)'",
                "SIGNAL SQLSTATE $1 SET MESSAGE_TEXT = '$2 $3'", RegexOptions.IgnoreCase);
            l_sql = function(l_sql, "ISNULL", a => "IFNULL(" + a[0] + ", " + a[1] + ")");
            l_sql = function(l_sql, "DATEADD", a => "DATE_ADD(" + a[2] + ", INTERVAL " + a[1] + " " + a[0].Trim() + ")");
            // CONVERT to any type but DATE or DATETIME is left as written, so its SQL Server
            // argument order and style argument reach MariaDB unchanged.
            l_sql = function(l_sql, "CONVERT", a => a.Count >= 2 && Regex.IsMatch(a[0].Trim(), @"^(DATE|DATETIME)$", RegexOptions.IgnoreCase)
                ? "CAST(" + a[1] + " AS " + a[0].Trim() + ")" : null);
            string l_given = l_sql;
            l_sql = Regex.Replace(l_sql, @"\*\s+FROM\s+\[([^\]|]+)\|([^\]|]*)\|([^\]]*)\]", m => fileSource(m, l_given), RegexOptions.IgnoreCase);
            return l_sql;
        }

        /// <summary>
        /// "* FROM [path|sheet$|separator table]", the file source that SQL Server read over OLE DB
        /// (UploadInSqlInterface), read here: the rows of the workbook's sheet, or of the text file split
        /// by the separator (what comes before the name of the table the statement inserts into; a comma
        /// when none), the first row naming the columns, as a table of literals (an empty cell is NULL).
        /// </summary>
        private static string fileSource(Match a_source, string a_sql)
        {
            string l_path = a_source.Groups[1].Value, l_separator = a_source.Groups[3].Value;
            Match l_into = Regex.Match(a_sql, @"\bINSERT\s+INTO\s+(\S+)", RegexOptions.IgnoreCase);
            if (l_into.Success && l_separator.EndsWith(l_into.Groups[1].Value, StringComparison.OrdinalIgnoreCase))
                l_separator = l_separator.Substring(0, l_separator.Length - l_into.Groups[1].Value.Length);
            List<object[]> l_rows = new List<object[]>();
            if (Regex.IsMatch(l_path, @"\.xlsx?$", RegexOptions.IgnoreCase))
            {
                GemBox.Spreadsheet.ExcelFile l_book = new GemBox.Spreadsheet.ExcelFile();
                l_book.LoadXlsx(l_path, GemBox.Spreadsheet.XlsxOptions.PreserveMakeCopy);
                string l_sheet = a_source.Groups[2].Value.TrimEnd('$');
                foreach (GemBox.Spreadsheet.ExcelRow l_row in l_book.Worksheets.First(w => string.Equals(w.Name, l_sheet, StringComparison.OrdinalIgnoreCase)).Rows)
                    l_rows.Add(l_row.AllocatedCells.Select(c => c.Value).ToArray());
            }
            else
                foreach (string l_line in File.ReadAllLines(l_path))
                    l_rows.Add(l_line.Split(new[] { l_separator.Length == 0 ? "," : l_separator }, StringSplitOptions.None));
            l_rows.RemoveAll(r => r.All(v => v == null || v.ToString().Trim().Length == 0));

            object[] l_header = l_rows.Count > 0 ? l_rows[0] : new object[0];
            StringBuilder l_table = new StringBuilder();
            for (int r = 1; r < Math.Max(l_rows.Count, 2); r++)
            {
                l_table.Append(r == 1 ? "SELECT " : " UNION ALL SELECT ");
                for (int c = 0; c < l_header.Length; c++)
                {
                    object l_value = r < l_rows.Count && c < l_rows[r].Length ? l_rows[r][c] : null;
                    l_table.Append(c == 0 ? "" : ", ").Append(literal(l_value));
                    string l_name = Convert.ToString(l_header[c], CultureInfo.InvariantCulture).Trim();
                    if (r == 1) l_table.Append(" AS `").Append(l_name.Length == 0 ? "F" + (c + 1) : l_name.Replace("`", "``")).Append('`');
                }
            }
            return "l_source.* FROM (" + l_table + (l_rows.Count < 2 ? " LIMIT 0" : "") + ") l_source";
        }

        private static string literal(object a_value)
        {
            if (a_value == null || a_value.ToString().Length == 0) return "NULL";
            if (a_value is DateTime l_date) return "'" + l_date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
            if (a_value is bool l_bool) return l_bool ? "1" : "0";
            if (a_value is double l_number) return l_number.ToString("R", CultureInfo.InvariantCulture);
            return "'" + a_value.ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
        }

        /// <summary>Replaces each call NAME(args) whose rule gives a text; nested calls are rewritten first.</summary>
        private static string function(string a_sql, string a_name, Func<List<string>, string> a_rule)
        {
            StringBuilder l_out = new StringBuilder();
            int l_pos = 0;
            Regex l_start = new Regex(@"\b" + a_name + @"\s*\(", RegexOptions.IgnoreCase);
            for (Match m = l_start.Match(a_sql, 0); m.Success; m = l_start.Match(a_sql, l_pos))
            {
                int l_open = m.Index + m.Length, l_depth = 1, i = l_open;
                for (bool l_quoted = false; i < a_sql.Length && l_depth > 0; i++)
                {
                    if (a_sql[i] == '\'') l_quoted = !l_quoted;
                    else if (!l_quoted && a_sql[i] == '(') l_depth++;
                    else if (!l_quoted && a_sql[i] == ')') l_depth--;
                }
                List<string> l_args = splitArgs(function(a_sql.Substring(l_open, i - 1 - l_open), a_name, a_rule));
                string l_new = a_rule(l_args);
                l_out.Append(a_sql, l_pos, m.Index - l_pos).Append(l_new ?? a_sql.Substring(m.Index, i - m.Index));
                l_pos = i;
            }
            return l_out.Append(a_sql.Substring(l_pos)).ToString();
        }

        private static List<string> splitArgs(string a_text)
        {
            List<string> l_args = new List<string>();
            int l_depth = 0, l_from = 0;
            bool l_quoted = false;
            for (int i = 0; i < a_text.Length; i++)
            {
                char c = a_text[i];
                if (c == '\'') l_quoted = !l_quoted;
                else if (!l_quoted && c == '(') l_depth++;
                else if (!l_quoted && c == ')') l_depth--;
                else if (!l_quoted && l_depth == 0 && c == ',') { l_args.Add(a_text.Substring(l_from, i - l_from)); l_from = i + 1; }
            }
            l_args.Add(a_text.Substring(l_from));
            return l_args;
        }
    }
}
