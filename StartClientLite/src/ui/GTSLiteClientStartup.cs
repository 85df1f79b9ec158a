using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using lib.data;
using lib.info;
using lib.service;
using lib.ui.appform;
using obmeno.info;

namespace obmeno.ui
{
    /// <summary>
    /// The lite client's start: takes the .config's LogonUser as logged on (the sign-in is not part
    /// of the lite client), loads the settings and shows the main form with the client's functions.
    /// </summary>
    public class GTSLiteClientStartup
    {
        public void startup()
        {
            string l_user = ConfigurationManager.AppSettings["LogonUser"];
            IDBEngine l_db = ClientInfo.CurrentDBEngine;
            List<DbParameter> l_params = l_db.createParameterList();
            l_params.Add(l_db.createParameter("user_code", l_user));
            ParameterRow l_row = l_db.qerySingleDataParameter("SELECT user_code, site_id, language, default_exchange_code FROM sys_user WHERE user_code = @user_code", l_params);
            if (l_row == null)
            {
                throw new ConfigurationErrorsException("LogonUser '" + l_user + "' is not in the table sys_user");
            }

            ClientInfo.CurrentLogonUser = l_user;
            ClientInfo.CurrentLanguage = l_row.get("language");
            AppInfo.CurrentSecuritySession = new SecuritySession { site_id = l_row.get("site_id") };
            ObjectRepository.registerServerService(ServiceNames.SECURITY, new SecurityService(l_user));
            OBMENOClientInfo.load(l_row);

            new UIMainForm { Text = "OBMENO Lite - " + l_user }.Show();
        }
    }
}
