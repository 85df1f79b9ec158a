/*
 * Exports client details from proc_export_ClientDetails, limited by the client_code export
 * parameter, as an Excel or a pipe-separated stream depending on the target file's extension.
 */
using System;
using System.Data;
using System.IO;

using lib.common;
using lib.data;
using lib.service;
using lib.util;
using lib.info;
using lib.query;

namespace lib.interfaceFile
{
    public class ExportClientDetail : InterfaceWorkerBase
    {
        //Add interface dependent properties here

        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            //Add your code here
            string l_client_code = a_exportInfo.get("client_code");
            var tableExport = new DataTable();
            // A missing client_code becomes an empty string, and single quotes are doubled so the
            // code stays one quoted literal: A'B is sent as 'A''B'.
            tableExport = dbEngine.qeryDataTable("exec proc_export_ClientDetails '" + (l_client_code ?? "").Replace("'", "''") + "'");
            CSVUtil csv = new CSVUtil();

            // The comparison is case-sensitive, so only a lower-case .xlsx extension gives Excel;
            // .XLSX falls through to the CSV branch.
            if(Path.GetExtension(a_file) == ".xlsx")
            {
                ExcelExportUtil util = new ExcelExportUtil();
                return util.generateStreamFromTable(tableExport, out MemoryStream formatFile);
            }
            else
            {
                csv.setColumnSeperator("|");
                csv.export_file = a_file;
                return toStream(csv.generateStreamFromTable(tableExport, out var blankFile));
            }
        }
    }
}
