/*
 * Returns every sys_user row (user code, name, site, language and default exchange) as delimited
 * text in memory, ordered by user code, using the profile's separator and header setting.
 */
using System;
using System.IO;
using lib.data;
using lib.service;
using lib.util;

namespace lib.interfaceFile
{
    public class ExportUser : InterfaceWorkerBase
    {
        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            CSVUtil l_csv = new CSVUtil();
            l_csv.setColumnSeperator(a_exportInfo.column_seperator);
            l_csv.setHeaderLine(a_exportInfo.header_line);
            l_csv.export_file = a_file;
            return toStream(l_csv.generateStreamFromTable(dbEngine.qeryDataTable("SELECT user_code, user_name, site_id, language, default_exchange_code FROM sys_user ORDER BY user_code"), out bool l_blankFile));
        }
    }
}
