using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace lib.service
{
    /// <summary>
    /// Runs the database's calculation procedures for the jobs, on the program's engine. MariaDB has
    /// no packages: procedure P of package K is the procedure K_P.
    /// </summary>
    public class FormulaCalcCommon
    {
        private readonly IDBEngine m_engine = ObjectRepository.getServerService(ServiceNames.DB_ENGINE) as IDBEngine;

        public IDBEngine getDBEngine()
        {
            return m_engine;
        }

        /// <summary>Calls the package's procedure, which takes no arguments.</summary>
        public int execProcedure(string a_package, string a_procedure)
        {
            return m_engine.executeProcedure(procedureName(a_package, a_procedure));
        }

        /// <summary>
        /// Calls the package's procedure with a_values, a_names[i] naming a_values[i], and returns the
        /// one table it gives back (its cursor a_cursorName, which names the table).
        /// </summary>
        public DataTable execFunceWithOneTableReturn(string a_package, string a_function, string a_cursorName, string[] a_names, params object[] a_values)
        {
            if (a_names.Length != a_values.Length)
            {
                throw new ArgumentException(a_names.Length + " names for " + a_values.Length + " values of " + a_function);
            }
            List<DbParameter> l_params = m_engine.createParameterList();
            for (int i = 0; i < a_names.Length; i++)
            {
                l_params.Add(m_engine.createParameter(a_names[i], a_values[i]));
            }
            string l_sql = "CALL " + procedureName(a_package, a_function) + "(" + string.Join(", ", l_params.Select(p => p.ParameterName)) + ")";
            DataTable l_table = m_engine.qeryDataTable(l_sql, l_params);
            l_table.TableName = a_cursorName;
            return l_table;
        }

        /// <summary>Runs the calculation batch: each procedure it names (separated by , or ;), in order, for the date a_sysdate.</summary>
        public void runProc(DateTime a_sysdate, string a_calcBatch)
        {
            foreach (string l_procedure in a_calcBatch.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                m_engine.executeProcedure(l_procedure.Trim(), m_engine.createParameter("p_date", a_sysdate.Date));
            }
        }

        private static string procedureName(string a_package, string a_procedure)
        {
            return string.IsNullOrEmpty(a_package) ? a_procedure : a_package + "_" + a_procedure;
        }
    }
}
