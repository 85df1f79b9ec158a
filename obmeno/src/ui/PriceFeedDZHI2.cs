/*
 * Maps an exchange and product code to the codes a chart service expects, opens a chart session
 * with a form POST, and builds the chart URL from that session. Call setExchangeProduct first,
 * because both mapping properties read exchange and product_id. initMapping fills the
 * product-group table that the properties check before they fall back to codeDict or the raw
 * values. getChartUrl calls getSessionID, which reads both mapping properties to build the POST
 * body. reloadChart passes the same unmapped pair to a chart view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Data;
using lib.data;
using lib.util;
using lib.info;
using obmeno.business;
using lib.service;
using obmeno.data;
using obmeno.info;
using obmeno.ui.sp;
using lib.ui.appform;


namespace obmeno.ui
{
    public class PriceFeedDZHI2
    {
        /// <summary>
        /// Set only by setExchangeProduct. Both stay null until it runs, and reading either mapping
        /// property before then throws on product_id.Length.
        /// </summary>
        string exchange, product_id;
        /// <summary>
        /// Keys have the form "exchange_code:product_group", for example "HKF:HSI". The dictionary
        /// is empty until initMapping runs.
        /// </summary>
        Dictionary<string, DataRow> productGrpMapping = new Dictionary<string, DataRow>();
        public string mappingExchange
        {
            get
            {
                // The product group is product_id minus its last two characters, so "HSI24" gives
                // "HSI". Math.Max stops ids shorter than two characters from producing a negative
                // length; they give an empty group.
                string prodGrp = product_id.Substring(0, Math.Max(0, product_id.Length - 2));
                // A matching group row wins. Otherwise codeDict renames the exchange (HKF becomes
                // HKFE). Otherwise the exchange passes through unchanged.
                if (productGrpMapping.ContainsKey(exchange + ":" + prodGrp))
                {
                    return productGrpMapping[exchange + ":" + prodGrp]["mapping_exchange"].ToString();
                }
                else if (codeDict.ContainsKey(exchange))
                {
                    return codeDict[exchange];
                }
                else
                {
                    return exchange;
                }
            }
        }
        public string mappingProductID
        {
            get
            {
                string prodGrp = product_id.Substring(0, Math.Max(0, product_id.Length - 2));
                if (productGrpMapping.ContainsKey(exchange + ":" + prodGrp))
                {
                    // Keeps the two-character suffix and replaces only the group: "HSI24" with
                    // mapping_product_group "XYZ" gives "XYZ24".
                    return Library.toString(productGrpMapping[exchange + ":" + prodGrp]["mapping_product_group"]) + product_id.Substring(product_id.Length - 2, 2);
                }
                else if (!Library.isEmpty(product_id) && product_id[0] == '0')
                {
                    // With no mapping, one leading zero is dropped: "0700" becomes "700", but
                    // "00700" becomes only "0700".
                    return product_id.Substring(1);
                }
                else
                {
                    return product_id;
                }
            }
        }

        public void initMapping()
        {
            IDBEngine db = ObjectRepository.getServerService(ServiceNames.DB_ENGINE) as IDBEngine;
            ParameterRow param = new ParameterRow();
            param.addParameter("mapping_code", "DZHI");
            // Loads every mapping row for code DZHI. A later row with the same exchange and group
            // key overwrites an earlier one, and repeated calls add or replace entries without
            // removing old ones.
            DataTable dt = db.retrieveTable("PatsOrderRouter.GetProductGroupMapping", param);
            foreach (DataRow dr in dt.Rows)
            {
                productGrpMapping[dr["exchange_code"] + ":" + dr["product_group"]] = dr;
            }
        }        

        public void debugOut(object a_msg, params object[] a_param)
        {
            Library.debugOut(this, a_msg, a_param);
        }

        /// <summary>
        /// Exchange renames that mappingExchange uses only when no product-group row matches.
        /// </summary>
        Dictionary<string, string> codeDict = new Dictionary<string, string>(){
            {"HKF", "HKFE"},
            {"BMD", "BD"}
        };

        public void setExchangeProduct(string a_exchange, string a_product_id)
        {
            exchange = a_exchange;
            product_id = a_product_id;
        }

        public string getChartUrl()
        {
            OBMENOCommonClientSetting commonSetting = OBMENOClientInfo.CurrentCommonClientSetting;
            string chartSessionUrl = commonSetting.ServerSetting.UrlDZHIChartSession;
            string chartUrl = commonSetting.ServerSetting.UrlDZHIChart;

            ISecurityService security = ObjectRepository.getServerService(ServiceNames.SECURITY) as ISecurityService;
            IDictionary remarks = security.getUserRemarks();

            // pid joins the site id and the logon user with an underscore.
            string pid = AppInfo.CurrentSecuritySession.site_id + "_" + ClientInfo.CurrentLogonUser;
            // The local time to the millisecond, followed by a random number from 1 to 99 (the
            // upper bound of Next is exclusive).
            string RHSID = (DateTime.Now).ToString("yyyy-MM-dd:HH:mm:ss:fff") + rnd.Next(1, 100);

            string session_id = getSessionID(chartSessionUrl, pid, RHSID);

            // The RHSID in the chart URL is the session response body, not the locally generated
            // RHSID, which goes only into the POST.
            return String.Format(chartUrl + "?pid={0}&RHSID={1}", pid, session_id);
        }

        Random rnd = new Random();

        public void reloadChart()
        {
            // The cast throws if the started function's view does not implement IChart. The chart
            // receives the raw, unmapped exchange and product.
            IChart chart = (IChart)UIMainForm.activeMainForm.startFunction("OBMENO.PriceFeedDZHIChart").view;
            chart.setExchangeProduct(exchange, product_id);
            chart.loadChart();
        }        

        private string getSessionID(string a_url, string a_pid, string a_RHSID)
        {
            WebRequest request = WebRequest.Create(a_url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            Stream reqstrm = request.GetRequestStream();
            // The default body sends ex and symbol. Each mapping property is evaluated again on
            // every read.
            string postStr = String.Format("pid={0}&RHSID={1}&ex={2}&symbol={3}&type=0", a_pid, a_RHSID, mappingExchange, mappingProductID);

            // If the feature flag is on, or the mapped exchange is BD (BMD maps to it through
            // codeDict), ctrCd is sent as product.exchange. For example, product "700" on BD gives
            // ctrCd=700.BD.
            if (OBMENOClientInfo.CurrentFeature.EnableNewDzhiChartParam)
            {
                postStr = String.Format("pid={0}&RHSID={1}&ex={2}&ctrCd={3}&infTy=0", a_pid, a_RHSID, mappingExchange, (mappingProductID + "." + mappingExchange));
            }
            else if (mappingExchange == "BD")
            {
                postStr = String.Format("pid={0}&RHSID={1}&ex={2}&ctrCd={3}&infTy=0", a_pid, a_RHSID, mappingExchange, (mappingProductID + "." + mappingExchange));
            }

            byte[] postBytes = System.Text.Encoding.ASCII.GetBytes(postStr);
            reqstrm.Write(postBytes, 0, postBytes.Length);
            // The request stream must be closed before GetResponse sends the request.
            reqstrm.Close();

            // The whole response body is returned unchanged as the session id.
            using (StreamReader reader = new StreamReader(request.GetResponse().GetResponseStream()))
                return reader.ReadToEnd();
        }
    }
}
