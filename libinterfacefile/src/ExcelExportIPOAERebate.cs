/*
 * Builds an in-memory Excel workbook with one sheet named "IPO AE Rebate" and returns its stream.
 * The sheet holds the ipo_ae_rebate rows whose rebate_date equals the system date's date part,
 * ordered by IPO, AE code and client.
 */
using System;
using System.IO;
using lib.data;
using lib.util;
using lib.report;
using lib.service;

namespace lib.interfaceFile
{
    public class ExcelExportIPOAERebate : InterfaceWorkerBase
    {
        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            var l_params = dbEngine.createParameterList();
            l_params.Add(dbEngine.createParameter("rebate_date", a_sysdate.Date));
            var l_table = dbEngine.qeryDataTable("SELECT ipo_id, ae_code, client_code, app_qty, app_amount, rebate_amount FROM ipo_ae_rebate"
                + " WHERE rebate_date = @rebate_date ORDER BY ipo_id, ae_code, client_code", l_params);
            var l_excel = new ExcelExportUtil();
            l_excel.setSheetName("IPO AE Rebate");
            return l_excel.generateStreamFromTable(l_table, out var l_formatFile);
        }
    }
}
