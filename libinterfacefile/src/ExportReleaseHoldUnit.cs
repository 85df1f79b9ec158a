/*
 * Exports the unit release list from proc_export_ReleaseUnit, run without parameters, as a stream
 * whose columns have no separator between them.
 */
using System;
using System.IO;

using lib.common;
using lib.data;
using lib.service;
using lib.util;
using lib.info;
using lib.query;

namespace lib.interfaceFile
{
    public class ExportReleaseHoldUnit : InterfaceWorkerBase
    {
        //Add interface dependent properties here
        
        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            var tableExport = dbEngine.qeryDataTable("exec proc_export_ReleaseUnit");
            CSVUtil csv = new CSVUtil();
            csv.setColumnSeperator("");
            csv.export_file = a_file;
            csv.export_table = tableExport;
            return toStream(csv.generateStreamFromTable(tableExport, out var blankFile));
        }
    }
}
