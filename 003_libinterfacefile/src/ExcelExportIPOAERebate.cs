using System;
using System.IO;
using System.Runtime.CompilerServices;
using lib.data;
using lib.util;
using lib.report;
using lib.service;

namespace lib.interfaceFile
{
    /// <summary>
    /// Excel export of IPO rebate sheets. The workbook bytes are returned as a MemoryStream.
    /// </summary>
    public class ExcelExportIPOAERebate : InterfaceWorkerBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            
            return default(MemoryStream);
        }
    }
}
