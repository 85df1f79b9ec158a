/*
 * Holds named values in a case-blind dictionary, with a parallel list that keeps each name once in
 * the order it was first set, so callers such as DBProcess.commitTransaction can turn a row into
 * ordered columns. Values come in through the indexer, addParameter, addNullParameter or
 * fromRow/fromTable. They go out raw through the indexer, or as text through get and GetString,
 * which fold DBNull into null. Child rows from addRow live in Rows, and Profile lazily builds one
 * UploadProfile bound to this row.
 */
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
        /// <summary>
        /// Case-blind keys make "NAME", "name" and "Name" one entry, so the Name property sees a
        /// value set as row["NAME"].
        /// </summary>
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Each name appears once, in first-set order, and keeps its first spelling, because a
        /// later set under another casing only replaces the value.
        /// </summary>
        private readonly List<string> m_names = new List<string>();
        /// <summary>
        /// Child rows made by addRow keep their own values and share none with this row.
        /// </summary>
        private readonly List<ParameterRow> m_rows = new List<ParameterRow>();
        /// <summary>
        /// Built on the first read of Profile and reused after that.
        /// </summary>
        private UploadProfile m_profile;

        public object this[string a_name]
        {
            // A missing name reads as null instead of throwing; a name set to DBNull reads as
            // DBNull here but as null through get.
            get { return m_values.TryGetValue(a_name, out object l_value) ? l_value : null; }
            set
            {
                // Only a new name is appended, so setting a name again keeps its place in Names.
                if (!m_values.ContainsKey(a_name)) m_names.Add(a_name);
                m_values[a_name] = value;
            }
        }

        public IList<string> Names { get { return m_names; } }
        public IList<ParameterRow> Rows { get { return m_rows; } }

        public bool ContainsKey(string a_name) { return m_values.ContainsKey(a_name); }

        /// <summary>
        /// Folds null and DBNull into null and converts anything else with Convert.ToString, so an
        /// int 42 gives "42".
        /// </summary>
        public string get(string a_name)
        {
            object l_value = this[a_name];
            return l_value == null || l_value == DBNull.Value ? null : Convert.ToString(l_value);
        }

        /// <summary>
        /// Works like get but never returns null: a missing or DBNull value gives "".
        /// </summary>
        public string GetString(string a_name) { return get(a_name) ?? ""; }

        /// <summary>
        /// A null value is stored as DBNull, so the name still appears in Names and ContainsKey
        /// returns true.
        /// </summary>
        public void addParameter(string a_name, object a_value) { this[a_name] = a_value ?? DBNull.Value; }

        public void addNullParameter(string a_name) { this[a_name] = DBNull.Value; }

        /// <summary>
        /// Appends a new, empty child row to Rows and returns it for the caller to fill.
        /// </summary>
        public ParameterRow addRow()
        {
            ParameterRow l_row = new ParameterRow();
            m_rows.Add(l_row);
            return l_row;
        }

        /// <summary>
        /// Copies every column under its column name; names already present are overwritten in
        /// place, and new ones join Names in column order.
        /// </summary>
        public void fromRow(DataRow a_row)
        {
            foreach (DataColumn l_col in a_row.Table.Columns)
                this[l_col.ColumnName] = a_row[l_col];
        }

        /// <summary>
        /// An index past the table's rows throws from DataRowCollection.
        /// </summary>
        public void fromTable(DataTable a_table, int a_rowIndex) { fromRow(a_table.Rows[a_rowIndex]); }

        /// <summary>The upload profile (record definitions) of the interface this row sets up.</summary>
        public UploadProfile Profile { get { return m_profile ?? (m_profile = new UploadProfile(this)); } }

        // settings that the jobs read by name; each is the indexer's value under that name
        public string Name { get => get("Name"); set => this["Name"] = value; }
        /// <summary>
        /// Like every property here, the setter stores the string as given, so a null stays null
        /// and does not become DBNull, while still adding the name to Names.
        /// </summary>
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
        public string product_id { get => get("product_id"); set => this["product_id"] = value; }
        public string transact_type { get => get("transact_type"); set => this["transact_type"] = value; }
        public string transact_date { get => get("transact_date"); set => this["transact_date"] = value; }
        public string settle_date { get => get("settle_date"); set => this["settle_date"] = value; }
        public string amount { get => get("amount"); set => this["amount"] = value; }
        public string broker_bic_code { get => get("broker_bic_code"); set => this["broker_bic_code"] = value; }
        public string client_bic_code { get => get("client_bic_code"); set => this["client_bic_code"] = value; }
        public string gross_amt { get => get("gross_amt"); set => this["gross_amt"] = value; }
        public string processed_flag { get => get("processed_flag"); set => this["processed_flag"] = value; }
        public string custodian_bic_code { get => get("custodian_bic_code"); set => this["custodian_bic_code"] = value; }
        public string intermediary_bic_code { get => get("intermediary_bic_code"); set => this["intermediary_bic_code"] = value; }
        public string create_by { get => get("create_by"); set => this["create_by"] = value; }
        public string custodian_code { get => get("custodian_code"); set => this["custodian_code"] = value; }
        public string bic_code { get => get("bic_code"); set => this["bic_code"] = value; }
        public string product_code { get => get("product_code"); set => this["product_code"] = value; }
        public string product_name { get => get("product_name"); set => this["product_name"] = value; }
        public string product_sub_type_code { get => get("product_sub_type_code"); set => this["product_sub_type_code"] = value; }
        public string region_id { get => get("region_id"); set => this["region_id"] = value; }
        public string ccy { get => get("ccy"); set => this["ccy"] = value; }
        public string iu { get => get("iu"); set => this["iu"] = value; }
        public string product_group { get => get("product_group"); set => this["product_group"] = value; }
        public string Interface_Name { get => get("Interface_Name"); set => this["Interface_Name"] = value; }
    }
}
