/*
 * Declares the database operations the program's classes call; DBEngine implements it, and
 * ObjectRepository hands out one shared instance under ServiceNames.DB_ENGINE.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using lib.data;

namespace lib.service
{
    /// <summary>The program's database engine: queries, statements, procedures and named commands.</summary>
    public interface IDBEngine
    {
        /// <summary>
        /// The connection the engine itself uses, not a new one.
        /// </summary>
        DbConnection m_connection { get; }
        DataTable qeryDataTable(string a_sql);
        DataTable qeryDataTable(string a_sql, List<DbParameter> a_parameters);
        /// <summary>
        /// Both single-row queries return null when no row matches; this one hands back the DataRow
        /// itself, while qerySingleDataParameter returns a ParameterRow copy.
        /// </summary>
        DataRow qerySingleDataStatement(string a_sql);
        ParameterRow qerySingleDataParameter(string a_sql, List<DbParameter> a_parameters);
        object getScalar(string a_sql);
        int executeNonQueryStatement(string a_sql);
        int executeNonQueryStatement(string a_sql, List<DbParameter> a_parameters);
        int executeProcedure(string a_name, params DbParameter[] a_parameters);
        List<DbParameter> createParameterList();
        DbParameter createParameter(string a_name, object a_value);
        int bulkCopyData(DataTable a_table, string a_tableName);
        string getCurrentSeq(string a_sequence, int a_increment);
        string toSqlValue(object a_value);
        string getEnv(string a_name);
        ParameterRow getCommandInformation(string a_commandName);
        DataTable retrieveTable(string a_commandName, ParameterRow a_parameters);
    }
}
