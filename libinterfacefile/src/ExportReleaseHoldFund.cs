/*
 * Exports the fund release list from proc_export_ReleaseFund as a stream, with no run-date filter.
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
    public class ExportReleaseHoldFund : InterfaceWorkerBase
    {
        //Add interface dependent properties here

        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            //Add your code here
            var tableExport = new DataTable();
            tableExport = dbEngine.qeryDataTable("exec proc_export_ReleaseFund");
            CSVUtil csv = new CSVUtil();
            // An empty separator puts a row's column values side by side with nothing between
            // them.
            csv.setColumnSeperator("");
            csv.export_file = a_file;
            csv.export_table = tableExport;
            return toStream(csv.generateStreamFromTable(tableExport, out var blankFile));
        }
    }
}
