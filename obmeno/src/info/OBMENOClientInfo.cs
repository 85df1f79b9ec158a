using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Reflection;
using lib.data;
using lib.exception;
using lib.info;
using lib.service;
using lib.util;

namespace obmeno.info
{
    /// <summary>
    /// The OBMENO client's settings and products. The settings are the rows of the table
    /// client_setting, one a field of the settings object its group names; the products are read
    /// from the table client_product when asked for.
    /// </summary>
    public static class OBMENOClientInfo
    {
        private static string s_defaultExchangeCode;

        public static OBMENOCommonClientSetting CurrentCommonClientSetting { get; private set; }

        public static OBMENOClientSetting CurrentClientSetting { get; private set; }

        public static OBMENOSystemFeature CurrentFeature
        {
            get { return CurrentClientSetting.OBMENOSystemFeature; }
        }

        /// <summary>Loads the settings for the logged-on user, whose row of sys_user is a_user.</summary>
        public static void load(ParameterRow a_user)
        {
            s_defaultExchangeCode = a_user.get("default_exchange_code");
            CurrentCommonClientSetting = new OBMENOCommonClientSetting { ServerSetting = loadGroup<OBMENOServerSetting>("ServerSetting") };
            CurrentClientSetting = new OBMENOClientSetting { OBMENOSystemFeature = loadGroup<OBMENOSystemFeature>("OBMENOSystemFeature") };
        }

        private static T loadGroup<T>(string a_group) where T : new()
        {
            T l_setting = new T();
            IDBEngine l_db = ClientInfo.CurrentDBEngine;
            List<DbParameter> l_params = l_db.createParameterList();
            l_params.Add(l_db.createParameter("setting_group", a_group));
            foreach (DataRow l_row in l_db.qeryDataTable("SELECT setting_name, setting_value FROM client_setting WHERE setting_group = @setting_group", l_params).Rows)
            {
                FieldInfo l_field = typeof(T).GetField(l_row["setting_name"].ToString());
                string l_value = Library.toString(l_row["setting_value"]);
                l_field.SetValue(l_setting, l_field.FieldType == typeof(bool) ? (object)(l_value == "Y") : l_value);
            }
            return l_setting;
        }

        /// <summary>This workstation's order input channel (the .config's StationOrderInputChannel).</summary>
        public static string getStationOrderInputChannel()
        {
            return ConfigurationManager.AppSettings["StationOrderInputChannel"];
        }

        public static string getUserDefaultExchangeCode()
        {
            return s_defaultExchangeCode;
        }

        public static DataRow getProductById(string a_id)
        {
            return product("product_id = @product_id", "product_id", a_id);
        }

        public static DataRow getProductByCode(string a_exchangeCode, string a_code)
        {
            return product("exchange_code = @exchange_code AND product_code = @product_code", "exchange_code", a_exchangeCode, "product_code", a_code);
        }

        /// <summary>The product of that code in the first market (by code) that has it.</summary>
        public static DataRow getFirstProductByCode(string a_code)
        {
            return product("product_code = @product_code ORDER BY exchange_code", "product_code", a_code);
        }

        /// <summary>The first product row that a_where selects; AppException Error.NotFound when there is none.</summary>
        private static DataRow product(string a_where, params string[] a_namesAndValues)
        {
            IDBEngine l_db = ClientInfo.CurrentDBEngine;
            List<DbParameter> l_params = l_db.createParameterList();
            for (int i = 0; i < a_namesAndValues.Length; i += 2)
            {
                l_params.Add(l_db.createParameter(a_namesAndValues[i], a_namesAndValues[i + 1]));
            }
            DataTable l_table = l_db.qeryDataTable("SELECT product_id, exchange_code, product_code, name, status, product_group FROM client_product WHERE " + a_where, l_params);
            if (l_table.Rows.Count == 0)
            {
                throw new AppException("Error.NotFound", "=Product");
            }
            return l_table.Rows[0];
        }

        /// <summary>
        /// The product code that a shortcut (a code with '#') stands for in the market (a_exchangeCode
        /// "%" is any market), from the table client_product_shortcut; any other code as it is.
        /// </summary>
        public static string getProductCodeFromShortcut(string a_exchangeCode, string a_code)
        {
            if (a_code == null || a_code.IndexOf('#') < 0)
            {
                return a_code;
            }
            IDBEngine l_db = ClientInfo.CurrentDBEngine;
            List<DbParameter> l_params = l_db.createParameterList();
            l_params.Add(l_db.createParameter("exchange_code", a_exchangeCode));
            l_params.Add(l_db.createParameter("shortcut", a_code));
            DataTable l_table = l_db.qeryDataTable("SELECT product_code FROM client_product_shortcut WHERE exchange_code LIKE @exchange_code AND shortcut = @shortcut ORDER BY exchange_code", l_params);
            return l_table.Rows.Count > 0 ? l_table.Rows[0]["product_code"].ToString() : a_code;
        }

        /// <summary>The name of the product's group (table client_product_group), else the product's own name.</summary>
        public static string getProductNameFromProductGroup(DataRow a_product)
        {
            IDBEngine l_db = ClientInfo.CurrentDBEngine;
            List<DbParameter> l_params = l_db.createParameterList();
            l_params.Add(l_db.createParameter("exchange_code", a_product["exchange_code"]));
            l_params.Add(l_db.createParameter("product_group", a_product["product_group"]));
            DataTable l_table = l_db.qeryDataTable("SELECT name FROM client_product_group WHERE exchange_code = @exchange_code AND product_group = @product_group", l_params);
            return l_table.Rows.Count > 0 ? l_table.Rows[0]["name"].ToString() : a_product["name"].ToString();
        }
    }

    /// <summary>The settings every OBMENO client shares.</summary>
    public class OBMENOCommonClientSetting
    {
        public OBMENOServerSetting ServerSetting;
    }

    /// <summary>The servers' addresses (group ServerSetting); UrlBaseWeb is the product's web server.</summary>
    public class OBMENOServerSetting
    {
        public string UrlBaseWeb;
        public string UrlRTQuotes;
        public string UrlRTQuotesAAStock;
        public string UrlDZHIChartSession;
        public string UrlDZHIChart;
    }

    /// <summary>This client's own settings.</summary>
    public class OBMENOClientSetting
    {
        public OBMENOSystemFeature OBMENOSystemFeature;
    }

    /// <summary>The client's features (group OBMENOSystemFeature); a flag is on when its value is "Y".</summary>
    public class OBMENOSystemFeature
    {
        public string UrlPowerTickerRTQuote;
        public string UrlPowerTickerRTQuoteBroker;
        public string UrlDelayQuote_eng;
        public string UrlDelayQuote_big5;
        public string UrlDelayQuote_gb;
        public string UrlOtherRTQuote;
        public bool EnableDzhiMarketData;
        public bool EnableNewDzhiChartParam;
    }
}
