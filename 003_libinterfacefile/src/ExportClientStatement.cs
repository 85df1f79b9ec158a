using System;
using System.IO;
using System.Runtime.CompilerServices;
using lib.data;
using lib.service;
using lib.util;

namespace lib.interfaceFile
{
    /// <summary>
    /// Export worker for client statements. The output is returned as a MemoryStream.
    /// </summary>
    public class ExportClientStatement : InterfaceWorkerBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {

            return default(MemoryStream);
        }
    }
}
