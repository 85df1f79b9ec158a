using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using lib.service;

namespace lib.process
{
    /// <summary>Look-ups on the custodian code table.</summary>
    public class CustodianCodeQueries
    {
        private readonly IDBEngine m_engine = ObjectRepository.getServerService(ServiceNames.DB_ENGINE) as IDBEngine;

        /// <summary>The custodian of the code (its code and BIC) in a_table; returns the number of rows found.</summary>
        public int getCustodianCode(string a_custodianCode, out DataTable a_table)
        {
            List<DbParameter> l_params = m_engine.createParameterList();
            l_params.Add(m_engine.createParameter("custodian_code", a_custodianCode));
            a_table = m_engine.qeryDataTable("SELECT custodian_code, bic_code FROM custodian_code WHERE custodian_code = @custodian_code", l_params);
            return a_table.Rows.Count;
        }
    }
}
