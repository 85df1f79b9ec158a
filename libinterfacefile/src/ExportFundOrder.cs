/*
 * Exports the day's fund orders by writing them as CSV to a_file on disk, then returns the file's
 * bytes as a memory stream.
 */
using System;
using System.IO;
using lib.data;
using lib.service;
using lib.util;
using lib.report;

namespace lib.interfaceFile
{
    public class ExportFundOrder : InterfaceWorkerBase
    {

        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            // Must come first: the next line reads the file this call writes, and that file would
            // be missing or stale without it.
            exportRUNOrderResult(a_file, a_sysdate, a_exportInfo);
            return new MemoryStream(File.ReadAllBytes(a_file));
        }

        private void exportRUNOrderResult(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            var l_params = dbEngine.createParameterList();
            l_params.Add(dbEngine.createParameter("order_date", a_sysdate.Date));
            var csv = new CSVUtil();
            csv.export_file = a_file;
            // Only orders whose order_date equals the system date's date part are taken, ordered
            // by order_no.
            csv.export_table = dbEngine.qeryDataTable("SELECT order_no, order_date, client_code, fund_code, buy_sell, units, amount, status"
                + " FROM fund_order WHERE order_date = @order_date ORDER BY order_no", l_params);
            csv.exportTable();
        }
    }
}
