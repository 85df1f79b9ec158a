using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using lib.data;
using lib.service;

namespace lib.process
{
    /// <summary>A job's unit of work: the rows to save, written in one transaction by commitTransaction.</summary>
    public class DBProcess
    {
        private readonly IDBEngine m_engine = ObjectRepository.getServerService(ServiceNames.DB_ENGINE) as IDBEngine;
        // each pending row with the table it goes into
        private readonly List<KeyValuePair<string, ParameterRow>> m_rows = new List<KeyValuePair<string, ParameterRow>>();

        /// <summary>Adds the row to the pending rows, to be inserted into a_tableName by commitTransaction.</summary>
        public void insert(ParameterRow a_row, string a_tableName)
        {
            m_rows.Add(new KeyValuePair<string, ParameterRow>(a_tableName, a_row));
        }

        /// <summary>Inserts the pending rows in one transaction and returns how many were written.</summary>
        public int commitTransaction()
        {
            if (m_rows.Count == 0)
            {
                return 0;
            }
            int l_count = 0;
            m_engine.executeNonQueryStatement("START TRANSACTION");
            try
            {
                foreach (KeyValuePair<string, ParameterRow> l_item in m_rows)
                {
                    IList<string> l_names = l_item.Value.Names;
                    List<DbParameter> l_params = m_engine.createParameterList();
                    for (int i = 0; i < l_names.Count; i++)
                    {
                        l_params.Add(m_engine.createParameter("p" + i, l_item.Value[l_names[i]]));
                    }
                    string l_sql = "INSERT INTO " + l_item.Key + " (" + string.Join(", ", l_names.Select(n => "`" + n + "`"))
                        + ") VALUES (" + string.Join(", ", l_names.Select((n, i) => "@p" + i)) + ")";
                    l_count += m_engine.executeNonQueryStatement(l_sql, l_params);
                }
                m_engine.executeNonQueryStatement("COMMIT");
            }
            catch
            {
                m_engine.executeNonQueryStatement("ROLLBACK");
                throw;
            }
            m_rows.Clear();
            return l_count;
        }
    }
}
