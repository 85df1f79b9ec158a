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
        /// "(case when %s = 'T' then '3' else '2' end)": the text is turned into the table's own
        /// expression language (TRIM, IIF), which compares text case-blind as SQL Server does.
        /// </summary>
        public static void applySQLComparisonforColumn(this DataTable a_table, string a_expression, string a_column)
        {
            DataColumn l_column = column(a_table, a_column);
            string l_expression = a_expression.Replace("%s", "[" + a_column + "]");
            l_expression = Regex.Replace(l_expression, @"\b(ltrim|rtrim)\s*\(\s*(ltrim|rtrim)\s*\(([^()]*)\)\s*\)", "TRIM($3)", RegexOptions.IgnoreCase);
            l_expression = Regex.Replace(l_expression, @"\bcase\s+when\s+(.+?)\s+then\s+(.+?)\s+else\s+(.+?)\s+end\b", "IIF($1, $2, $3)", RegexOptions.IgnoreCase);
            DataColumn l_value = a_table.Columns.Add(Guid.NewGuid().ToString("N"), l_column.DataType, l_expression);
            foreach (DataRow l_row in a_table.Rows)
            {
                if (l_row.RowState != DataRowState.Deleted)
                {
                    l_row[l_column] = l_row[l_value];
                }
            }
            a_table.Columns.Remove(l_value);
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
    }
}
