/*
 * Runs SQL against MariaDB for the rest of the program through a single MySqlConnection that is
 * opened on first use and shared by every call. Each query, statement and procedure call builds
 * its command in command(), which rewrites the text with TSqlToMariaDb and attaches the
 * parameters, and runs it under a lock on the connection so calls from several threads take turns.
 * Results come back as DataTables, first rows, scalars or affected-row counts; bulkCopyData and
 * retrieveTable build on these, and a small case-insensitive table of environment values serves
 * getEnv.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using lib.data;
using MySqlConnector;
using stubs;

namespace lib.service
{
    /// <summary>
    /// IDBEngine over ADO.NET (MySqlConnector). The connection string is the program's
    /// connectionStrings entry "lib". Statements pass through TSqlToMariaDb, which stands in for
    /// SQL Server; named commands are rows of the table sys_command.
    /// </summary>
    public class DBEngine : IDBEngine
    {
        private readonly MySqlConnection l_connection;
        /// <summary>
        /// Names are compared ignoring case, so getEnv("lib_user_name") finds LIB_user_name.
        /// </summary>
        private readonly Dictionary<string, string> l_env = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public DBEngine() : this(ConfigurationManager.ConnectionStrings["lib"].ConnectionString) { }

        public DBEngine(string a_connectionString)
        {
            l_connection = new MySqlConnection(a_connectionString);
            // The acting user is the LogonUser app setting when present, otherwise the
            // operating-system account name.
            l_env["LIB_user_name"] = ConfigurationManager.AppSettings["LogonUser"] ?? Environment.UserName;
        }

        public DbConnection m_connection { get { return l_connection; } }

        public void setEnv(string a_name, string a_value) { l_env[a_name] = a_value; }

        public string getEnv(string a_name) { return l_env.TryGetValue(a_name, out string l_value) ? l_value : null; }

        private MySqlCommand command(string a_sql, IEnumerable<DbParameter> a_parameters)
        {
            // The connection is opened lazily; every caller of this method already holds the
            // connection lock.
            if (l_connection.State != ConnectionState.Open) l_connection.Open();
            MySqlCommand l_cmd = new MySqlCommand(TSqlToMariaDb.rewrite(a_sql), l_connection);
            if (a_parameters != null)
                foreach (DbParameter l_p in a_parameters) l_cmd.Parameters.Add(l_p);
            return l_cmd;
        }

        public DataTable qeryDataTable(string a_sql) { return qeryDataTable(a_sql, null); }

        public DataTable qeryDataTable(string a_sql, List<DbParameter> a_parameters)
        {
            lock (l_connection)
                using (MySqlCommand l_cmd = command(a_sql, a_parameters))
                using (MySqlDataReader l_reader = l_cmd.ExecuteReader())
                {
                    DataTable l_table = new DataTable();
                    l_table.Load(l_reader);
                    // DataTable.Load can mark columns read-only from the reader's schema; clearing
                    // the flag lets callers edit any cell of the returned table.
                    foreach (DataColumn l_col in l_table.Columns) l_col.ReadOnly = false;
                    return l_table;
                }
        }

        private static ParameterRow firstRow(DataTable a_table)
        {
            // Returns null rather than an empty row when nothing matched; otherwise only the first
            // row is copied into a ParameterRow and the rest are dropped.
            if (a_table.Rows.Count == 0) return null;
            ParameterRow l_row = new ParameterRow();
            l_row.fromRow(a_table.Rows[0]);
            return l_row;
        }

        public DataRow qerySingleDataStatement(string a_sql)
        {
            DataTable l_table = qeryDataTable(a_sql);
            return l_table.Rows.Count == 0 ? null : l_table.Rows[0];
        }

        public ParameterRow qerySingleDataParameter(string a_sql, List<DbParameter> a_parameters) { return firstRow(qeryDataTable(a_sql, a_parameters)); }

        public object getScalar(string a_sql)
        {
            lock (l_connection)
                using (MySqlCommand l_cmd = command(a_sql, null)) return l_cmd.ExecuteScalar();
        }

        public int executeNonQueryStatement(string a_sql) { return executeNonQueryStatement(a_sql, null); }

        public int executeNonQueryStatement(string a_sql, List<DbParameter> a_parameters)
        {
            lock (l_connection)
                using (MySqlCommand l_cmd = command(a_sql, a_parameters)) return l_cmd.ExecuteNonQuery();
        }

        /// <summary>Calls the procedure with its parameters in the order given.</summary>
        public int executeProcedure(string a_name, params DbParameter[] a_parameters)
        {
            // The parameter names become the argument list in the order given, for example one
            // parameter p_date gives CALL name(@p_date); with no parameters it is CALL name().
            string l_sql = "CALL " + a_name + "(" + string.Join(", ", a_parameters.Select(p => p.ParameterName)) + ")";
            return executeNonQueryStatement(l_sql, a_parameters.ToList());
        }

        public List<DbParameter> createParameterList() { return new List<DbParameter>(); }

        public DbParameter createParameter(string a_name, object a_value)
        {
            // Any leading @ is removed and exactly one added, so "x" and "@x" both give @x; a null
            // value is bound as DBNull.Value.
            return new MySqlParameter("@" + a_name.TrimStart('@'), a_value ?? DBNull.Value);
        }

        /// <summary>Inserts every row of a_table into a_tableName, matching columns by name.</summary>
        public int bulkCopyData(DataTable a_table, string a_tableName)
        {
            if (a_table.Rows.Count == 0) return 0;
            // A query that returns no rows still yields the target's column names; source columns
            // absent from the target are left out of the insert, with names compared without case.
            HashSet<string> l_target = new HashSet<string>(qeryDataTable("SELECT * FROM " + a_tableName + " WHERE 1 = 0").Columns
                .Cast<DataColumn>().Select(c => c.ColumnName), StringComparer.OrdinalIgnoreCase);
            List<DataColumn> l_cols = a_table.Columns.Cast<DataColumn>().Where(c => l_target.Contains(c.ColumnName)).ToList();
            string l_sql = "INSERT INTO " + a_tableName + " (" + string.Join(", ", l_cols.Select(c => "`" + c.ColumnName + "`"))
                + ") VALUES (" + string.Join(", ", l_cols.Select((c, i) => "@p" + i)) + ")";
            int l_count = 0;
            lock (l_connection)
            {
                if (l_connection.State != ConnectionState.Open) l_connection.Open();
                using (MySqlTransaction l_trans = l_connection.BeginTransaction())
                {
                    foreach (DataRow l_row in a_table.Rows)
                        using (MySqlCommand l_cmd = new MySqlCommand(l_sql, l_connection, l_trans))
                        {
                            // Parameters @p0, @p1 and so on are bound by position in l_cols, so
                            // the INSERT's column order and value order stay aligned.
                            for (int i = 0; i < l_cols.Count; i++) l_cmd.Parameters.AddWithValue("@p" + i, l_row[l_cols[i]]);
                            l_count += l_cmd.ExecuteNonQuery();
                        }
                    // All rows commit together; if any insert throws, the transaction is disposed
                    // without Commit and none of the rows are kept.
                    l_trans.Commit();
                }
            }
            return l_count;
        }

        /// <summary>The next value of the named sequence (a_increment is the caller's step; the sequence keeps its own).</summary>
        public string getCurrentSeq(string a_sequence, int a_increment)
        {
            // NEXTVAL advances the sequence, so each call takes a new value.
            return Convert.ToString(getScalar("SELECT NEXTVAL(" + a_sequence + ")"), CultureInfo.InvariantCulture);
        }

        /// <summary>The value as a SQL literal.</summary>
        public string toSqlValue(object a_value)
        {
            if (a_value == null || a_value == DBNull.Value) return "NULL";
            if (a_value is DateTime l_date) return "'" + l_date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
            if (a_value is bool l_bool) return l_bool ? "1" : "0";
            // Numbers use the invariant culture, so 3.5 is written 3.5 in any locale; strings and
            // chars are quoted with each backslash and each single quote doubled, so it's becomes
            // 'it''s'.
            if (a_value is IConvertible && !(a_value is string) && !(a_value is char)) return Convert.ToString(a_value, CultureInfo.InvariantCulture);
            return "'" + a_value.ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
        }

        public ParameterRow getCommandInformation(string a_commandName)
        {
            List<DbParameter> l_params = createParameterList();
            l_params.Add(createParameter("name", a_commandName));
            return qerySingleDataParameter("SELECT command_name, command FROM sys_command WHERE command_name = @name", l_params);
        }

        /// <summary>Runs the named command, binding each @name in its text to the value of that name in a_parameters.</summary>
        public DataTable retrieveTable(string a_commandName, ParameterRow a_parameters)
        {
            // A command name with no sys_command row gives null from getCommandInformation, and
            // indexing that null then throws.
            string l_sql = getCommandInformation(a_commandName)["command"].ToString();
            List<DbParameter> l_params = createParameterList();
            // Each distinct @name in the command text is bound once, so WHERE a = @x OR b = @x
            // yields a single @x; with no a_parameters every one is bound as DBNull.
            foreach (Match l_m in Regex.Matches(l_sql, @"@(\w+)"))
                if (!l_params.Any(p => p.ParameterName == "@" + l_m.Groups[1].Value))
                    l_params.Add(createParameter(l_m.Groups[1].Value, a_parameters == null ? null : a_parameters[l_m.Groups[1].Value]));
            return qeryDataTable(l_sql, l_params);
        }
    }
}
