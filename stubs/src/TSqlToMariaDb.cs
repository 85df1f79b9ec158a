// Stand-in for SQL Server: the given SQL is T-SQL, and MariaDB runs it here. This turns the idioms
// that the jobs' SQL really uses into MariaDB's before it runs; the SQL in the code stays as written.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace stubs
{
    public static class TSqlToMariaDb
    {
        public static string rewrite(string a_sql)
        {
            string l_sql = a_sql.Trim();
            Match l_exec = Regex.Match(l_sql, @"^exec(ute)?\s+([\w.]+)\s*(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (l_exec.Success)
            {
                List<string> l_args = new List<string>();
                foreach (string l_arg in splitArgs(l_exec.Groups[3].Value))
                    if (l_arg.Trim().Length > 0) l_args.Add(Regex.Replace(l_arg.Trim(), @"^@\w+\s*=\s*", ""));
                l_sql = "CALL " + l_exec.Groups[2].Value + "(" + string.Join(", ", l_args) + ")";
            }
            l_sql = Regex.Replace(l_sql, @"\bdbo\.", "", RegexOptions.IgnoreCase);
            l_sql = Regex.Replace(l_sql, @"\[(\w[\w ]*)\]", "`$1`");
            l_sql = Regex.Replace(l_sql, @"(?<!@)\bSYSDATE\b(?!\s*\()", "SYSDATE()", RegexOptions.IgnoreCase);
            l_sql = Regex.Replace(l_sql, @"\bGETDATE\(\)\s*([+-])\s*(\d+)", "DATE_ADD(GETDATE(), INTERVAL $1$2 DAY)", RegexOptions.IgnoreCase);
            l_sql = Regex.Replace(l_sql, @"\bFROM\s+DUAL\b", "", RegexOptions.IgnoreCase);
            l_sql = Regex.Replace(l_sql, @"\bRAISE\s+EXCEPTION\s+using\s+ERRCODE\s*=\s*('[^']*')\s*,\s*'([^']*)'\s*,\s*'([^']*)'",
                "SIGNAL SQLSTATE $1 SET MESSAGE_TEXT = '$2 $3'", RegexOptions.IgnoreCase);
            l_sql = function(l_sql, "ISNULL", a => "IFNULL(" + a[0] + ", " + a[1] + ")");
            l_sql = function(l_sql, "DATEADD", a => "DATE_ADD(" + a[2] + ", INTERVAL " + a[1] + " " + a[0].Trim() + ")");
            l_sql = function(l_sql, "CONVERT", a => a.Count >= 2 && Regex.IsMatch(a[0].Trim(), @"^(DATE|DATETIME)$", RegexOptions.IgnoreCase)
                ? "CAST(" + a[1] + " AS " + a[0].Trim() + ")" : null);
            return l_sql;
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
