/*
 * Produces the client statement as delimited text in memory. The stored procedure
 * proc_export_ClientStatement runs with the system date's date part, and its result set is written
 * with the profile's separator and header setting.
 */
using System;
using System.Data;
using System.IO;
using lib.data;
using lib.service;
using lib.util;

namespace lib.interfaceFile
{
    public class ExportClientStatement : InterfaceWorkerBase
    {
        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            var l_params = dbEngine.createParameterList();
            l_params.Add(dbEngine.createParameter("statement_date", a_sysdate.Date));
            DataTable tableExport = dbEngine.qeryDataTable("exec proc_export_ClientStatement @statement_date", l_params);
            CSVUtil csv = new CSVUtil();
            csv.setColumnSeperator(a_exportInfo.column_seperator);
            csv.setHeaderLine(a_exportInfo.header_line);
            return toStream(csv.generateStreamFromTable(tableExport, out var blankFile));
        }
    }
}
