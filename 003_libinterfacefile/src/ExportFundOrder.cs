using System;
using System.IO;
using System.Runtime.CompilerServices;
using lib.data;
using lib.service;
using lib.util;
using lib.report;

namespace lib.interfaceFile
{
    /// <summary>
    /// Export worker for fund order results. The file content is handed back as a MemoryStream.
    /// </summary>
    public class ExportFundOrder : InterfaceWorkerBase
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            // The default of MemoryStream is null, so callers get no stream from here.
            return default(MemoryStream);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void exportRUNOrderResult(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
        }
    }
}
