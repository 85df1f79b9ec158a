/*
 * Exports the current auto-matched order imports as an Excel stream with one sheet named "Sheet
 * 1".
 */
using System;
using System.Data;
using System.IO;

using lib.common;
using lib.data;
using lib.info;
using lib.service;
using lib.util;

namespace lib.interfaceFile
{
    public class ExcelExportAutoMatchedTrades : InterfaceWorkerBase
    {
        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            //Add your code here
            var tableExport = new DataTable();
            // Rows need a non-empty transcode, an empty TransStatus, a create_time within the last
            // three days, a client order number not starting with S, and a settle_date equal to
            // tomorrow's server date written as eight digits.
            tableExport = dbEngine.qeryDataTable("select * FROM VISION_ORDER_IMPORT WHERE transcode!='' AND TransStatus='' AND create_time>DATEADD(DAY,-3,GETDATE()) AND client_order_no NOT like 'S%' AND settle_date=REPLACE(CONVERT(DATE,GETDATE()+1,103),'-','')");

            ExcelExportUtil util = new ExcelExportUtil();
            util.setSheetName("Sheet 1");
            return util.generateStreamFromTable(tableExport, out MemoryStream formatFile);
        }
    }
}
