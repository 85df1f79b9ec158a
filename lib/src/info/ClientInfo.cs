using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using lib.service;

namespace lib.info
{
    /// <summary>The running client: who is logged on, in which language, and its database engine.</summary>
    public static class ClientInfo
    {
        public static string CurrentLogonUser { get; set; }

        /// <summary>"eng", "big5" or "gb".</summary>
        public static string CurrentLanguage { get; set; }

        public static IDBEngine CurrentDBEngine
        {
            get { return (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE); }
        }

        /// <summary>The text of the message a_key in the current language (table sys_message); the key itself when there is none.</summary>
        public static string msg(string a_key)
        {
            IDBEngine l_db = CurrentDBEngine;
            List<DbParameter> l_params = l_db.createParameterList();
            l_params.Add(l_db.createParameter("msg_key", a_key));
            l_params.Add(l_db.createParameter("language", CurrentLanguage));
            DataTable l_table = l_db.qeryDataTable("SELECT msg_text FROM sys_message WHERE msg_key = @msg_key AND language = @language", l_params);
            return l_table.Rows.Count > 0 ? l_table.Rows[0]["msg_text"].ToString() : a_key;
        }
    }
}
