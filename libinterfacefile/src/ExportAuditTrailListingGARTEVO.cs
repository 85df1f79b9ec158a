/*
 * Exports one day of the audit trail as delimited text. The day is the system date shifted by the
 * whole number of days in the sql_param_value export setting, worked out by the database. Rows
 * whose audit time falls on that date are written in time order, with the export's separator and
 * header settings.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;

using lib.util;
using lib.data;
using lib.service;


namespace lib.interfacefile
{
    class ExportAuditTrailListingGARTEVO : InterfaceWorkerBase
    {
        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            var l_params = dbEngine.createParameterList();
            l_params.Add(dbEngine.createParameter("buss_date", getDateLookup(a_sysdate, a_exportInfo.get("sql_param_value"))));
            DataTable tableExport = dbEngine.qeryDataTable("SELECT audit_time, user_code, function_code, action, description FROM audit_trail"
                + " WHERE CAST(audit_time AS DATE) = @buss_date ORDER BY audit_time", l_params);
            CSVUtil csv = new CSVUtil();
            csv.setColumnSeperator(a_exportInfo.column_seperator);
            csv.setHeaderLine(a_exportInfo.header_line);
            return toStream(csv.generateStreamFromTable(tableExport, out var blankFile));
        }

        public DateTime getDateLookup(DateTime a_buss_date, String a_sql_param_value)
        {
            var l_params = dbEngine.createParameterList();
            l_params.Add(dbEngine.createParameter("days", int.Parse(a_sql_param_value, CultureInfo.InvariantCulture)));
            l_params.Add(dbEngine.createParameter("buss_date", a_buss_date.Date));
            // For a setting of "-1", the time of day is dropped first, so the result is the
            // previous day at midnight. A setting that is not an integer makes int.Parse throw.
            return Convert.ToDateTime(dbEngine.qeryDataTable("SELECT DATEADD(day, @days, @buss_date) AS l_date", l_params).Rows[0]["l_date"]);
        }
     }
}
