using System;
using System.IO;

using lib.util;
using lib.data;
using lib.service;


namespace lib.interfacefile
{
    class ExportAuditTrailListingGARTEVO : InterfaceWorkerBase
    {
        /// <summary>
        /// Builds the audit listing in memory from the export parameter row and the system date.
        /// </summary>
        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            return null;
        }

        public DateTime getDateLookup(DateTime a_buss_date, String a_sql_param_value)
        {
            return default(DateTime);
        }
     }
}
