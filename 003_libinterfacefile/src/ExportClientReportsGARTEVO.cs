using System;
using System.Data;
using System.IO;
using lib.data;
using lib.util;
using lib.service;
using lib.bo;

namespace lib.interfacefile
{
    /// <summary>
    /// Export worker for client reports; each Export method writes one report section to the shared
    /// TextWriter.
    /// </summary>
    class ExportClientReportsGARTEVO : InterfaceWorkerBase
    {
        #region "Override Functions"

        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            return null;
        }


        public void ExportClientCashInOut(DataTable data, TextWriter txtWriter, DateTime a_sysdate)
        {
        }

        
        public void ExportClientProductBalance(DataTable data, TextWriter txtWriter, DateTime a_sysdate)
        {
        }

        public void ExportClientCashBalance(DataTable data, TextWriter txtWriter, DateTime a_sysdate)
        {
        }

        
        public void ExportClientListing(DataTable data, TextWriter txtWriter, DateTime a_sysdate)
        {
        }
        #endregion
    }
}
