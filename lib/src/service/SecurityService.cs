/*
 * Loads a user's remarks from sys_user_remark as a key-to-value dictionary, querying the shared
 * engine each time they are asked for.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace lib.service
{
    /// <summary>The security service of a logged-on user, over the table sys_user_remark.</summary>
    public class SecurityService : ISecurityService
    {
        private readonly string m_userCode;

        public SecurityService(string a_userCode)
        {
            m_userCode = a_userCode;
        }

        public IDictionary getUserRemarks()
        {
            IDBEngine l_db = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
            List<DbParameter> l_params = l_db.createParameterList();
            l_params.Add(l_db.createParameter("user_code", m_userCode));
            Hashtable l_remarks = new Hashtable();
            foreach (DataRow l_row in l_db.qeryDataTable("SELECT remark_key, remark_value FROM sys_user_remark WHERE user_code = @user_code", l_params).Rows)
            {
                // Keys are strings; a repeated key keeps the last row read, and a database null
                // stays DBNull.Value rather than null.
                l_remarks[l_row["remark_key"].ToString()] = l_row["remark_value"];
            }
            return l_remarks;
        }
    }
}
