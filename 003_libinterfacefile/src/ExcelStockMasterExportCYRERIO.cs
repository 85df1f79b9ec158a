using System;
using System.IO;

using lib.util;
using lib.data;
using lib.service;



namespace lib.interfacefile
{
    public class ExcelStockMasterExportCYRERIO : InterfaceWorkerBase
    {
        /// <summary>
        /// Builds the stock-master export in memory.
        /// </summary>
        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {

            return null;
        }
    }
}
