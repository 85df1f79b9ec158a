/*
 * Produces the BELRAREL reference action export as a CSV stream from a stored procedure run for
 * the run date, and offers getDateLookup to shift a business date by a day count on the database.
 */
using System;
using System.Data;
using System.IO;
using System.Globalization;

using lib.common;
using lib.data;
using lib.service;
using lib.util;
using lib.info;

namespace lib.interfaceFile
{
    public class ExportBankSecuritiesFundAction : InterfaceWorkerBase
    {
        //Add interface dependent properties here


        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            //Add your code here
            var l_date = a_sysdate.ToString("yyyyMMdd");
            var tableExport = new DataTable();
            // The run date goes in as yyyyMMdd; the procedure's result set is turned into CSV with
            // the default CSVUtil settings.
            tableExport = dbEngine.qeryDataTable("execute proc_Generate_BELRAREL_Ref_Action " + l_date);
            CSVUtil csv = new CSVUtil();
            return toStream(csv.generateStreamFromTable(tableExport, out var blankFile));
        }

        private void exportBankSecuritiesFundAction(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
        }

        public DateTime getDateLookup(DateTime a_buss_date, string a_sql_param_value)
        {
            //Add your code here
            var l_date = a_buss_date.ToString("yyyy-MM-dd");
            // a_sql_param_value must be plain integer text such as "-3" or "5", or int.Parse
            // throws FormatException.
            var l_days = int.Parse(a_sql_param_value, CultureInfo.InvariantCulture);
            // SQL Server dateadd does the arithmetic, so a business date with "-3" returns the
            // date three days earlier; the first row's l_date is cast straight to DateTime.
            string l_query = "SELECT dateadd( day, " + l_days + " ,'" + l_date + "') as l_date";
            DataRow row = this.dbEngine.qeryDataTable(l_query).Rows[0];
            return (DateTime)row["l_date"];
        }
    }
}
