/*
 * Turns one CSV of IPO subscription entries into application rows for two tables. processFile
 * parses the file and loads every ipo_master offer price once. It creates both empty target tables
 * from the database schema, then runs three passes over the same CSV rows, one per status code. No
 * data is copied until all passes finish. Each pass maps a row's status through GetSubFlowStatus,
 * fills a new row from the CSV fields, and sets its status and priced amount.
 */
using lib.service;
using lib.util;
using System;
using System.Collections.Generic;
using System.Data;
using lib.data;
using lib.bo;
using lib.info;
using lib.common;
using lib.Helper;

namespace lib.interfacefile
{
    public class UploadIPOSubscription : InterfaceWorkerBase
    {
        /// <summary>
        /// Keys match exactly, case included. PENDING becomes P, but Pending passes through
        /// unchanged and falls into none of the passes.
        /// </summary>
        Dictionary<string, string> _dicSubFlowStatus = new Dictionary<string, string> { { "PENDING", "P" }, { "AUTHORISED", "A" }, { "INVALIDATED", "I" } };

        /// <summary>
        /// a_file is a CSV of subscription entries (a header line naming APP's columns, and status);
        /// pending and authorised ones go to APP, invalidated ones to APPDNY, each paying its quantity
        /// at its IPO's offer price (ipo_master).
        /// </summary>
        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            CSVUtil l_csv = new CSVUtil { import_file = a_file };
            l_csv.setHeaderLine("Y");
            DataTable l_csv_data = l_csv.createColDefinationTable();
            l_csv.importToTable(l_csv_data);
            DataTable l_ipo_info = dbEngine.qeryDataTable("SELECT ipo_code, offer_price FROM ipo_master");
            DataTable l_product_app = CreateProductIpoAppDataTable("APP");
            DataTable l_product_app_dny = CreateProductIpoAppDataTable("APPDNY");
            processPendingRecord(l_product_app, l_csv_data, l_ipo_info, a_importInfo);
            processAuthorisedRecord(l_product_app, l_csv_data, l_ipo_info, a_importInfo);
            processInvalidatedRecord(l_product_app_dny, l_csv_data, l_ipo_info, a_importInfo);
            // Both copies come after all three passes, so an exception in any pass leaves both
            // tables uncopied.
            dbEngine.bulkCopyData(l_product_app, l_product_app.TableName);
            dbEngine.bulkCopyData(l_product_app_dny, l_product_app_dny.TableName);
        }

        public DataTable processEntities(string ipoId, EnquireEIPOSubscriptionEntriesResp eipoSubscrResp)
        {
            return null;
        }


        private string GetSubFlowStatus(string apiSubFlowStatus)
        {
            return _dicSubFlowStatus.TryGetValue(apiSubFlowStatus, out string l_status) ? l_status : apiSubFlowStatus;
        }

        /// <summary>An empty table of the application table tableName (APP or APPDNY).</summary>
        private DataTable CreateProductIpoAppDataTable(string tableName)
        {
            // WHERE 1 = 0 returns no rows but the table's full column set. The name is set because
            // bulkCopyData is given TableName as its target.
            DataTable l_table = dbEngine.qeryDataTable("SELECT * FROM " + tableName + " WHERE 1 = 0");
            l_table.TableName = tableName;
            return l_table;
        }

        public void processPendingRecord(
            DataTable a_product_app,
            DataTable a_csv_data,
            DataTable a_ipo_info,
            ParameterRow a_importInfo)
        {
            foreach (DataRow l_csv in a_csv_data.Rows)
            {
                if (GetSubFlowStatus(l_csv["status"].ToString()) == "P")
                {
                    DataRow l_app = a_product_app.NewRow();
                    // TransUtil.fromDataRowToDataRow fills the new row from the CSV row. Status
                    // and amount are set afterwards, so they override anything it copied.
                    TransUtil.fromDataRowToDataRow(l_csv, l_app);
                    l_app["status"] = "P";
                    // The amount is qty times the offer_price of the first ipo_master row whose
                    // ipo_code equals the CSV ipo_id, for example 2000 × 10.5 = 21000. If the
                    // filter finds no row, Rows[0] throws.
                    l_app["amount"] = Convert.ToDecimal(l_csv["qty"]) * Convert.ToDecimal(DataTableUtils.filter(a_ipo_info, new[] { "ipo_code" }, new[] { l_csv["ipo_id"].ToString() }).Rows[0]["offer_price"]);
                    a_product_app.Rows.Add(l_app);
                }
            }
        } // end of processPendingRecord

        public void processAuthorisedRecord(
            DataTable a_product_app,
            DataTable a_csv_data,
            DataTable a_ipo_info,
            ParameterRow a_importInfo)
        {
            foreach (DataRow l_csv in a_csv_data.Rows)
            {
                if (GetSubFlowStatus(l_csv["status"].ToString()) == "A")
                {
                    DataRow l_app = a_product_app.NewRow();
                    TransUtil.fromDataRowToDataRow(l_csv, l_app);
                    l_app["status"] = "A";
                    l_app["amount"] = Convert.ToDecimal(l_csv["qty"]) * Convert.ToDecimal(DataTableUtils.filter(a_ipo_info, new[] { "ipo_code" }, new[] { l_csv["ipo_id"].ToString() }).Rows[0]["offer_price"]);
                    a_product_app.Rows.Add(l_app);
                }
            }
        } // end of processAuthorisedRecord

        public void processInvalidatedRecord(
            DataTable a_product_app,
            DataTable a_csv_data,
            DataTable a_ipo_info,
            ParameterRow a_importInfo)
        {
            foreach (DataRow l_csv in a_csv_data.Rows)
            {
                if (GetSubFlowStatus(l_csv["status"].ToString()) == "I")
                {
                    DataRow l_app = a_product_app.NewRow();
                    TransUtil.fromDataRowToDataRow(l_csv, l_app);
                    // Invalidated entries also get an amount, so APPDNY records what the denied
                    // application would have paid.
                    l_app["status"] = "I";
                    l_app["amount"] = Convert.ToDecimal(l_csv["qty"]) * Convert.ToDecimal(DataTableUtils.filter(a_ipo_info, new[] { "ipo_code" }, new[] { l_csv["ipo_id"].ToString() }).Rows[0]["offer_price"]);
                    a_product_app.Rows.Add(l_app);
                }
            }
        } // end of processInvalidatedRecord
    } // end of class UploadIPOSubscription
}
