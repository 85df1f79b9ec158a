using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace lib.util
{
    /// <summary>DataTable helpers: renaming columns, finding and filtering rows, grouping, column formulas.</summary>
    public static class DataTableUtils
    {
        private static readonly Regex s_defaultName = new Regex("^Column[0-9]+$");

        /// <summary>
        /// Gives every column without a name a name of its own: a_prefix followed by the column's
        /// zero-based position. A column is without a name when its name is blank or the default
        /// name ("Column1", "Column2"...) that a DataTable gives a column added with an empty name.
        /// </summary>
        public static void renameColumnIfEmpty(DataTable a_table, string a_prefix)
        {
            foreach (DataColumn l_column in a_table.Columns)
            {
                if (l_column.ColumnName.Trim().Length == 0 || s_defaultName.IsMatch(l_column.ColumnName))
                {
                    string l_name = a_prefix + l_column.Ordinal.ToString(CultureInfo.InvariantCulture);
                    for (int i = 1; a_table.Columns.Contains(l_name); i++)
                    {
                        l_name = a_prefix + l_column.Ordinal.ToString(CultureInfo.InvariantCulture) + "_" + i.ToString(CultureInfo.InvariantCulture);
                    }
                    l_column.ColumnName = l_name;
                }
            }
        }

        /// <summary>
        /// Renames the columns by position: a_names[i] becomes the name of column i (positions
        /// outside the table are passed over). Names may be swapped between columns.
        /// </summary>
        public static void renameColumn(DataTable a_table, Dictionary<int, string> a_names)
        {
            List<int> l_positions = new List<int>();
            foreach (int l_position in a_names.Keys)
            {
                if (l_position >= 0 && l_position < a_table.Columns.Count)
                {
                    l_positions.Add(l_position);
                }
            }
            // first to unique temporary names, so that a new name may be one a column still has
            foreach (int l_position in l_positions)
            {
                a_table.Columns[l_position].ColumnName = "\u0001rename" + l_position.ToString(CultureInfo.InvariantCulture);
            }
            foreach (int l_position in l_positions)
            {
                a_table.Columns[l_position].ColumnName = a_names[l_position];
            }
        }

        /// <summary>
        /// A table of the same columns holding the rows whose a_columns[i] value, as text, is
        /// a_values[i] for every i (a null value matches an empty cell).
        /// </summary>
        public static DataTable filter(DataTable a_table, string[] a_columns, string[] a_values)
        {
            DataTable l_result = a_table.Clone();
            foreach (DataRow l_row in a_table.Rows)
            {
                bool l_match = true;
                for (int i = 0; i < a_columns.Length && l_match; i++)
                {
                    l_match = text(l_row[a_columns[i]]) == (a_values[i] ?? "");
                }
                if (l_match)
                {
                    l_result.ImportRow(l_row);
                }
            }
            return l_result;
        }

        /// <summary>
        /// The position of the first row of the table that has, in every one of a_columns, the
        /// same value (compared as text) as one of a_rows; -1 when there is none.
        /// </summary>
        public static int compare(DataTable a_table, string[] a_columns, DataRow[] a_rows)
        {
            for (int r = 0; r < a_table.Rows.Count; r++)
            {
                foreach (DataRow l_other in a_rows)
                {
                    bool l_same = true;
                    for (int i = 0; i < a_columns.Length && l_same; i++)
                    {
                        l_same = text(a_table.Rows[r][a_columns[i]]) == text(l_other[a_columns[i]]);
                    }
                    if (l_same)
                    {
                        return r;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// The table grouped by a_groupColumns (in order of first appearance): one row a group,
        /// with the group columns and one column a aggregate. An aggregate's key is (source
        /// column, result column) and its value the function: "sum" or "avg" (decimal), "count"
        /// (int, the non-empty values), "min" or "max" (the source column's type). Empty values
        /// are left out, as in SQL; a sum, average, minimum or maximum of none is empty.
        /// </summary>
        public static DataTable summarize(this DataTable a_table, string[] a_groupColumns, Dictionary<Tuple<string, string>, string> a_aggregates)
        {
            DataTable l_result = new DataTable(a_table.TableName);
            foreach (string l_name in a_groupColumns)
            {
                DataColumn l_column = column(a_table, l_name);
                l_result.Columns.Add(l_column.ColumnName, l_column.DataType);
            }
            List<Tuple<DataColumn, string>> l_aggregates = new List<Tuple<DataColumn, string>>();
            foreach (KeyValuePair<Tuple<string, string>, string> l_aggregate in a_aggregates)
            {
                DataColumn l_source = column(a_table, l_aggregate.Key.Item1);
                string l_function = (l_aggregate.Value ?? "").Trim().ToLowerInvariant();
                Type l_type;
                switch (l_function)
                {
                    case "sum":
                    case "avg":
                        l_type = typeof(decimal);
                        break;
                    case "count":
                        l_type = typeof(int);
                        break;
                    case "min":
                    case "max":
                        l_type = l_source.DataType;
                        break;
                    default:
                        throw new ArgumentException("unknown aggregate \"" + l_aggregate.Value + "\" for " + l_aggregate.Key.Item1);
                }
                l_result.Columns.Add(l_aggregate.Key.Item2, l_type);
                l_aggregates.Add(Tuple.Create(l_source, l_function));
            }

            Dictionary<string, List<DataRow>> l_groups = new Dictionary<string, List<DataRow>>();
            List<string> l_order = new List<string>();
            foreach (DataRow l_row in a_table.Rows)
            {
                StringBuilder l_key = new StringBuilder();
                foreach (string l_name in a_groupColumns)
                {
                    object l_value = l_row[l_name];
                    l_key.Append(l_value == DBNull.Value ? "\u0002" : text(l_value)).Append('\u0001');
                }
                if (!l_groups.TryGetValue(l_key.ToString(), out List<DataRow> l_members))
                {
                    l_groups[l_key.ToString()] = l_members = new List<DataRow>();
                    l_order.Add(l_key.ToString());
                }
                l_members.Add(l_row);
            }

            foreach (string l_key in l_order)
            {
                List<DataRow> l_members = l_groups[l_key];
                DataRow l_out = l_result.NewRow();
                for (int i = 0; i < a_groupColumns.Length; i++)
                {
                    l_out[i] = l_members[0][a_groupColumns[i]];
                }
                for (int a = 0; a < l_aggregates.Count; a++)
                {
                    l_out[a_groupColumns.Length + a] = aggregate(l_members, l_aggregates[a].Item1, l_aggregates[a].Item2);
                }
                l_result.Rows.Add(l_out);
            }
            return l_result;
        }

        /// <summary>
        /// Sets every row's a_column to the value of a T-SQL expression in which %s stands for
        /// the row's value of that column, e.g. "ltrim(rtrim(%s))" or
        /// "(case when %s = 'T' then '3' else '2' end)". The expression may use string and number
        /// literals, NULL, + (adding numbers, joining text), = &lt;&gt; != &lt; &lt;= &gt; &gt;=,
        /// IS [NOT] NULL, AND, OR, NOT, parentheses, CASE (simple or searched) and the functions
        /// LTRIM, RTRIM, TRIM, UPPER, LOWER and ISNULL. Text compares as
        /// SQL Server's default collation does: case and trailing blanks do not count.
        /// </summary>
        public static void applySQLComparisonforColumn(this DataTable a_table, string a_expression, string a_column)
        {
            DataColumn l_column = column(a_table, a_column);
            Func<object, object> l_formula = new SqlExpression(a_expression).compile();
            foreach (DataRow l_row in a_table.Rows)
            {
                if (l_row.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                object l_value = l_formula(l_row[l_column] == DBNull.Value ? null : l_row[l_column]);
                if (l_value == null)
                {
                    l_row[l_column] = DBNull.Value;
                }
                else if (l_column.DataType == typeof(object) || l_column.DataType.IsInstanceOfType(l_value))
                {
                    l_row[l_column] = l_value;
                }
                else
                {
                    l_row[l_column] = Convert.ChangeType(l_value, l_column.DataType, CultureInfo.InvariantCulture);
                }
            }
        }

        private static DataColumn column(DataTable a_table, string a_name)
        {
            DataColumn l_column = a_table.Columns[a_name];
            if (l_column == null)
            {
                throw new ArgumentException("the table has no column " + a_name);
            }
            return l_column;
        }

        private static string text(object a_value)
        {
            if (a_value == null || a_value == DBNull.Value)
            {
                return "";
            }
            return Convert.ToString(a_value, CultureInfo.InvariantCulture);
        }

        private static object aggregate(List<DataRow> a_rows, DataColumn a_column, string a_function)
        {
            int l_count = 0;
            decimal l_sum = 0;
            object l_best = null;
            foreach (DataRow l_row in a_rows)
            {
                object l_value = l_row[a_column];
                if (l_value == DBNull.Value || (l_value is string l_text && l_text.Trim().Length == 0 && a_function != "count"))
                {
                    continue;
                }
                l_count++;
                if (a_function == "sum" || a_function == "avg")
                {
                    l_sum += Convert.ToDecimal(l_value, CultureInfo.InvariantCulture);
                }
                else if (a_function == "min" || a_function == "max")
                {
                    int l_order = l_best == null ? 0 : Comparer.DefaultInvariant.Compare(l_value, l_best);
                    if (l_best == null || (a_function == "min" ? l_order < 0 : l_order > 0))
                    {
                        l_best = l_value;
                    }
                }
            }
            switch (a_function)
            {
                case "count":
                    return l_count;
                case "sum":
                    return l_count == 0 ? (object)DBNull.Value : l_sum;
                case "avg":
                    return l_count == 0 ? (object)DBNull.Value : l_sum / l_count;
                default:
                    return l_best ?? DBNull.Value;
            }
        }

        /// <summary>A small T-SQL expression over one value (%s), compiled to a function.</summary>
        private class SqlExpression
        {
            private readonly List<string> l_tokens = new List<string>();
            private int l_pos = 0;

            private static readonly Regex s_token = new Regex(
                @"\s*(?:('(?:[^']|'')*')|([0-9]+(?:\.[0-9]+)?)|(%s)|([A-Za-z_][A-Za-z0-9_]*)|(<>|!=|<=|>=|[=<>+(),]))",
                RegexOptions.Compiled);

            public SqlExpression(string a_text)
            {
                int l_at = 0;
                while (l_at < a_text.Length)
                {
                    if (char.IsWhiteSpace(a_text[l_at]))
                    {
                        l_at++;
                        continue;
                    }
                    Match l_match = s_token.Match(a_text, l_at);
                    if (!l_match.Success || l_match.Index != l_at)
                    {
                        throw new FormatException("cannot read the expression at \"" + a_text.Substring(l_at) + "\"");
                    }
                    l_tokens.Add(l_match.Value.Trim());
                    l_at += l_match.Length;
                }
            }

            public Func<object, object> compile()
            {
                Func<object, object> l_result = orExpression();
                if (l_pos < l_tokens.Count)
                {
                    throw new FormatException("unexpected \"" + l_tokens[l_pos] + "\" in the expression");
                }
                return l_result;
            }

            private string peek()
            {
                return l_pos < l_tokens.Count ? l_tokens[l_pos] : "";
            }

            private bool accept(string a_token)
            {
                if (string.Equals(peek(), a_token, StringComparison.OrdinalIgnoreCase))
                {
                    l_pos++;
                    return true;
                }
                return false;
            }

            private void expect(string a_token)
            {
                if (!accept(a_token))
                {
                    throw new FormatException("expected \"" + a_token + "\" in the expression, found \"" + peek() + "\"");
                }
            }

            private Func<object, object> orExpression()
            {
                Func<object, object> l_left = andExpression();
                while (accept("OR"))
                {
                    Func<object, object> l_a = l_left, l_b = andExpression();
                    l_left = v => isTrue(l_a(v)) || isTrue(l_b(v));
                }
                return l_left;
            }

            private Func<object, object> andExpression()
            {
                Func<object, object> l_left = notExpression();
                while (accept("AND"))
                {
                    Func<object, object> l_a = l_left, l_b = notExpression();
                    l_left = v => isTrue(l_a(v)) && isTrue(l_b(v));
                }
                return l_left;
            }

            private Func<object, object> notExpression()
            {
                if (accept("NOT"))
                {
                    Func<object, object> l_a = notExpression();
                    return v => !isTrue(l_a(v));
                }
                return predicate();
            }

            private Func<object, object> predicate()
            {
                Func<object, object> l_left = additive();
                if (accept("IS"))
                {
                    bool l_not = accept("NOT");
                    expect("NULL");
                    return v => (l_left(v) == null) != l_not;
                }
                string l_op = peek();
                if (l_op == "=" || l_op == "<>" || l_op == "!=" || l_op == "<" || l_op == "<=" || l_op == ">" || l_op == ">=")
                {
                    l_pos++;
                    Func<object, object> l_right = additive();
                    return v =>
                    {
                        int? l_order = compareValues(l_left(v), l_right(v));
                        if (l_order == null)
                        {
                            return false;
                        }
                        switch (l_op)
                        {
                            case "=": return l_order == 0;
                            case "<>":
                            case "!=": return l_order != 0;
                            case "<": return l_order < 0;
                            case "<=": return l_order <= 0;
                            case ">": return l_order > 0;
                            default: return l_order >= 0;
                        }
                    };
                }
                return l_left;
            }

            private Func<object, object> additive()
            {
                Func<object, object> l_left = primary();
                while (accept("+"))
                {
                    Func<object, object> l_a = l_left, l_b = primary();
                    l_left = v =>
                    {
                        object l_x = l_a(v), l_y = l_b(v);
                        if (l_x == null || l_y == null)
                        {
                            return null;
                        }
                        decimal? l_dx = number(l_x), l_dy = number(l_y);
                        if (l_x is string || l_y is string || l_dx == null || l_dy == null)
                        {
                            return text(l_x) + text(l_y);
                        }
                        return l_dx.Value + l_dy.Value;
                    };
                }
                return l_left;
            }

            private Func<object, object> primary()
            {
                string l_token = peek();
                if (l_token.Length == 0)
                {
                    throw new FormatException("the expression ends too early");
                }
                l_pos++;
                if (l_token.StartsWith("'"))
                {
                    string l_literal = l_token.Substring(1, l_token.Length - 2).Replace("''", "'");
                    return v => l_literal;
                }
                if (char.IsDigit(l_token[0]))
                {
                    decimal l_number = decimal.Parse(l_token, CultureInfo.InvariantCulture);
                    return v => l_number;
                }
                if (l_token == "%s")
                {
                    return v => v;
                }
                if (l_token == "(")
                {
                    Func<object, object> l_inner = orExpression();
                    expect(")");
                    return l_inner;
                }
                string l_word = l_token.ToUpperInvariant();
                if (l_word == "NULL")
                {
                    return v => null;
                }
                if (l_word == "CASE")
                {
                    return caseExpression();
                }
                if (peek() == "(")
                {
                    l_pos++;
                    List<Func<object, object>> l_args = new List<Func<object, object>>();
                    if (!accept(")"))
                    {
                        do
                        {
                            l_args.Add(orExpression());
                        }
                        while (accept(","));
                        expect(")");
                    }
                    return function(l_word, l_args);
                }
                throw new FormatException("unknown word \"" + l_token + "\" in the expression");
            }

            private Func<object, object> caseExpression()
            {
                Func<object, object> l_operand = string.Equals(peek(), "WHEN", StringComparison.OrdinalIgnoreCase) ? null : orExpression();
                List<Func<object, object>> l_whens = new List<Func<object, object>>();
                List<Func<object, object>> l_thens = new List<Func<object, object>>();
                while (accept("WHEN"))
                {
                    l_whens.Add(orExpression());
                    expect("THEN");
                    l_thens.Add(orExpression());
                }
                if (l_whens.Count == 0)
                {
                    throw new FormatException("CASE without WHEN in the expression");
                }
                Func<object, object> l_else = accept("ELSE") ? orExpression() : (v => null);
                expect("END");
                return v =>
                {
                    object l_subject = l_operand == null ? null : l_operand(v);
                    for (int i = 0; i < l_whens.Count; i++)
                    {
                        bool l_hit = l_operand == null ? isTrue(l_whens[i](v)) : compareValues(l_subject, l_whens[i](v)) == 0;
                        if (l_hit)
                        {
                            return l_thens[i](v);
                        }
                    }
                    return l_else(v);
                };
            }

            private static Func<object, object> function(string a_name, List<Func<object, object>> a_args)
            {
                int l_count = a_name == "ISNULL" ? 2 : 1;
                if (a_args.Count != l_count)
                {
                    throw new FormatException(a_name + " takes " + l_count + " argument(s) in the expression");
                }
                Func<object, object> l_a = a_args[0];
                switch (a_name)
                {
                    case "LTRIM": return v => { object x = l_a(v); return x == null ? null : text(x).TrimStart(' '); };
                    case "RTRIM": return v => { object x = l_a(v); return x == null ? null : text(x).TrimEnd(' '); };
                    case "TRIM": return v => { object x = l_a(v); return x == null ? null : text(x).Trim(' '); };
                    case "UPPER": return v => { object x = l_a(v); return x == null ? null : text(x).ToUpperInvariant(); };
                    case "LOWER": return v => { object x = l_a(v); return x == null ? null : text(x).ToLowerInvariant(); };
                    case "ISNULL": return v => l_a(v) ?? a_args[1](v);
                    default:
                        throw new FormatException("unknown function " + a_name + " in the expression");
                }
            }

            private static bool isTrue(object a_value)
            {
                return a_value is bool l_flag && l_flag;
            }

            private static decimal? number(object a_value)
            {
                if (a_value == null || a_value is bool)
                {
                    return null;
                }
                if (a_value is string l_text)
                {
                    decimal l_parsed;
                    return decimal.TryParse(l_text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out l_parsed) ? l_parsed : (decimal?)null;
                }
                if (a_value is IConvertible && !(a_value is DateTime) && !(a_value is char))
                {
                    return Convert.ToDecimal(a_value, CultureInfo.InvariantCulture);
                }
                return null;
            }

            /// <summary>The order of two values, or null when either is NULL (unknown).</summary>
            private static int? compareValues(object a_x, object a_y)
            {
                if (a_x == null || a_y == null)
                {
                    return null;
                }
                if (!(a_x is string) || !(a_y is string))
                {
                    decimal? l_dx = number(a_x), l_dy = number(a_y);
                    if (l_dx != null && l_dy != null)
                    {
                        return l_dx.Value.CompareTo(l_dy.Value);
                    }
                    if (a_x is DateTime l_date && a_y is DateTime l_other)
                    {
                        return l_date.CompareTo(l_other);
                    }
                }
                return string.Compare(text(a_x).TrimEnd(' '), text(a_y).TrimEnd(' '), StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
