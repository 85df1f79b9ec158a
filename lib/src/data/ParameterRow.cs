using System;
using System.Collections.Generic;
using System.Data;

namespace lib.data
{
    /// <summary>
    /// A named set of values (a settings row, a query's row, a procedure's parameters) that may also
    /// hold rows of its own (addRow). Names are case-blind; the named properties read and write the
    /// same value as the indexer.
    /// </summary>
    public class ParameterRow
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string> m_names = new List<string>();
        private readonly List<ParameterRow> m_rows = new List<ParameterRow>();

        public object this[string a_name]
        {
            get { return m_values.TryGetValue(a_name, out object l_value) ? l_value : null; }
            set
            {
                if (!m_values.ContainsKey(a_name)) m_names.Add(a_name);
                m_values[a_name] = value;
            }
        }

        public IList<string> Names { get { return m_names; } }
        public IList<ParameterRow> Rows { get { return m_rows; } }

        public bool ContainsKey(string a_name) { return m_values.ContainsKey(a_name); }

        public string get(string a_name)
        {
            object l_value = this[a_name];
            return l_value == null || l_value == DBNull.Value ? null : Convert.ToString(l_value);
        }

        public string GetString(string a_name) { return get(a_name) ?? ""; }

        public void addParameter(string a_name, object a_value) { this[a_name] = a_value ?? DBNull.Value; }

        public void addNullParameter(string a_name) { this[a_name] = DBNull.Value; }

        public ParameterRow addRow()
        {
            ParameterRow l_row = new ParameterRow();
            m_rows.Add(l_row);
            return l_row;
        }

        public void fromRow(DataRow a_row)
        {
            foreach (DataColumn l_col in a_row.Table.Columns)
                this[l_col.ColumnName] = a_row[l_col];
        }

        public void fromTable(DataTable a_table, int a_rowIndex) { fromRow(a_table.Rows[a_rowIndex]); }

        // settings that the jobs read by name; each is the indexer's value under that name
        public string Name { get => get("Name"); set => this["Name"] = value; }
        public string from_path { get => get("from_path"); set => this["from_path"] = value; }
        public string file_name { get => get("file_name"); set => this["file_name"] = value; }
        public string upload_table_name { get => get("upload_table_name"); set => this["upload_table_name"] = value; }
        public string import_table_name { get => get("import_table_name"); set => this["import_table_name"] = value; }
        public string column_seperator { get => get("column_seperator"); set => this["column_seperator"] = value; }
        public string text_identifier { get => get("text_identifier"); set => this["text_identifier"] = value; }
        public string header_line { get => get("header_line"); set => this["header_line"] = value; }
        public string column_defination { get => get("column_defination"); set => this["column_defination"] = value; }
        public string backup_path { get => get("backup_path"); set => this["backup_path"] = value; }
        public string action_code { get => get("action_code"); set => this["action_code"] = value; }
        public string calc_batch { get => get("calc_batch"); set => this["calc_batch"] = value; }
    }
}
