using System;
using System.IO;
using System.Runtime.CompilerServices;
using lib.data;
using lib.service;
using lib.util;

namespace lib.interfaceFile
{
    /// <summary>
    /// Export worker for the user list. The output is returned as a MemoryStream.
    /// </summary>
    public class ExportUser : InterfaceWorkerBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            return default(MemoryStream);
        }
    }
}
