/*
 * Writes the day's client orders to a delimited file. processAFEWHANG reads the orders dated on
 * the run date and rewrites each order type with its release condition. It turns each status into
 * a one-letter code, drops the two condition columns, and exports the rest using the profile's
 * separator and header setting. process returns the row count that the export leaves in l_rows, so
 * the export must run before that count is read.
 */
using System;
using System.Data;
using System.IO;

using lib.data;
using lib.service;
using lib.util;
using lib.reference;

namespace lib.interfaceFile {
    /// <summary>
    /// Exports orders in the GARTEVO layout.
    /// </summary>
    public class ExportOrderGARTEVO : IInterfaceFile {
        String processFile;
        ParameterRow exportInfo;
        DateTime l_date;
        int l_rows;

        public FileInfo fileInfo {
            get;
            set;
        }

        public ExportOrderGARTEVO(String a_file, DateTime a_sysdate, ParameterRow a_exportInfo) {
            processFile = a_file;
            l_date = a_sysdate;
            exportInfo = a_exportInfo;
        }

        /// <summary>
        /// process
        /// </summary>
        /// <returns></returns>
        public int process() {
            processAFEWHANG();
            return l_rows;
        }

        public ParameterRow getParamRow() {
            return exportInfo;
        }

        /// <summary>
        /// Writes the orders of the day to the file.
        /// </summary>
        private void processAFEWHANG() {
            IDBEngine l_engine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
            var l_params = l_engine.createParameterList();
            l_params.Add(l_engine.createParameter("order_date", l_date.Date));
            DataTable l_orders = l_engine.qeryDataTable("SELECT order_no, client_code, product_code, buy_sell, qty, price, order_type,"
                + " hold_release_condition, last_release_condition, order_status FROM client_order WHERE order_date = @order_date ORDER BY order_no", l_params);
            foreach (DataRow l_row in l_orders.Rows) {
                // ToString turns a database null into an empty string, which getOrderType treats
                // as having no condition.
                l_row["order_type"] = getOrderType(l_row["order_type"].ToString(), l_row["hold_release_condition"].ToString(), l_row["last_release_condition"].ToString());
                l_row["order_status"] = getOrderStatus(l_row["order_status"].ToString());
            }
            // The conditions have already been folded into order_type, so they are removed before
            // the export.
            l_orders.Columns.Remove("hold_release_condition");
            l_orders.Columns.Remove("last_release_condition");
            CSVUtil csv = new CSVUtil();
            csv.setColumnSeperator(exportInfo.column_seperator);
            csv.setHeaderLine(exportInfo.header_line);
            csv.export_file = processFile;
            csv.export_table = l_orders;
            csv.exportTable();
            l_rows = l_orders.Rows.Count;
        }

        private string getOrderType(string a_order_type, string a_hold_release_condition, string a_last_release_condition) {

            // the condition in force: the last release condition, else the hold release condition
            string l_condition = a_last_release_condition != "" ? a_last_release_condition : a_hold_release_condition;
            // For example, type "L" with an empty last condition and hold condition "X" gives
            // "LX"; if both conditions are empty, the result stays "L".
            return a_order_type + l_condition;

        }

        private string getOrderStatus(string a_order_status) {

            switch (a_order_status) {
                case "NEW": return "O";
                case "PARTIAL": return "P";
                case "FILLED": return "F";
                case "CANCELLED": return "C";
                case "REJECTED": return "R";
                // Any unlisted status, including an empty one, is written unchanged.
                default: return a_order_status;
            }

        }
    }
}
