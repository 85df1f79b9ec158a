/*
 * Builds a fixed-width text export of the IPO applications dated on the run date, drawn from both
 * the APP and APPDNY tables. Each row is copied into a seven-column table, where the ID type
 * becomes a one-digit code and passport numbers are prefixed with their issuing country. Every
 * value is then padded or cut to its field width, and the lines are joined with CRLF into a UTF-8
 * memory stream. getStream also keeps the profile so that getParamRow can return it.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using GemBox.Spreadsheet;
using lib.data;
using lib.service;
using lib.util;

namespace lib.interfaceFile {
    public class ExportEipoAPP : InterfaceWorkerBase {
        ParameterRow exportInfo;

        public override MemoryStream getStream(String a_file, DateTime a_sysdate, ParameterRow a_exportInfo) {
            exportInfo = a_exportInfo;
            var l_params = dbEngine.createParameterList();
            l_params.Add(dbEngine.createParameter("app_date", a_sysdate.Date));
            const string l_cols = "ipo_id, app_no, client_code, id_type, id_number, id_country, qty, amount";
            DataTable l_app = CreateUploadProductIpoApp();
            // UNION ALL keeps rows that appear in both tables, and the final ORDER BY sorts the
            // combined result by application number.
            foreach (DataRow l_row in dbEngine.qeryDataTable("SELECT " + l_cols + " FROM APP WHERE app_date = @app_date UNION ALL SELECT "
                + l_cols + " FROM APPDNY WHERE app_date = @app_date ORDER BY app_no", l_params).Rows) {
                string l_idType = ObjToString(l_row["id_type"]);
                // The unmapped ID type is passed to converterIDNumer, because its passport check
                // needs the name, not the code.
                l_app.Rows.Add(ObjToString(l_row["ipo_id"]), ObjToString(l_row["app_no"]), ObjToString(l_row["client_code"]), converterIDType(l_idType),
                    converterIDNumer(l_idType, ObjToString(l_row["id_number"]), l_row), ObjToString(l_row["qty"]), ObjToString(l_row["amount"]));
            }
            // The widths follow the column order of CreateUploadProductIpoApp; id_country has no
            // field of its own.
            int[] l_widths = { 10, 12, 12, 2, 22, 12, 16 };
            // With no rows the result is a zero-length stream.
            string l_text = string.Concat(l_app.Rows.Cast<DataRow>().Select(r => string.Concat(l_widths.Select((w, i) => PadRight(r[i], w))) + "\r\n"));
            return new MemoryStream(System.Text.Encoding.UTF8.GetBytes(l_text));
        }

        public ParameterRow getParamRow() {
            return exportInfo;
        }

        private string PadRight(object obj, int totalWidth) {
            // Pads with spaces and then cuts to the width: at width 4, "AB" becomes "AB  " and
            // "ABCDEF" becomes "ABCD".
            return ObjToString(obj).PadRight(totalWidth).Substring(0, totalWidth);
        }

        private string ObjToString(Object obj) {
            return obj == null || obj == DBNull.Value ? "" : Convert.ToString(obj, System.Globalization.CultureInfo.InvariantCulture).Trim();
        }

        public string converterIDType(string idType) {
            switch (idType) {
                case "HKID": return "1";
                case "PASSPORT": return "3";
                case "CI": return "5";
                case "BR": return "6";
                default: return idType;
            }
        }

        public string converterIDNumer(string idType, string idNumber, DataRow row) {
            // a passport number is only unique with the country that issued it
            return idType == "PASSPORT" ? ObjToString(row["id_country"]) + idNumber : idNumber;
        }


        // Don't use, both APP table & APPDNY table the structures are same, can just insert all rows from both tables to
        // empty APP table exists in upload to B2H area
        public void MergeDataTable(DataTable dtApp, DataTable dtAppDel) {
        }

        public DataTable CreateUploadProductIpoApp() {
            DataTable l_table = new DataTable("APP");
            foreach (string l_col in new[] { "ipo_id", "app_no", "client_code", "id_type", "id_number", "qty", "amount" })
                l_table.Columns.Add(l_col);
            return l_table;
        }


    }
}
