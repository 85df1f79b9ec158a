using System;
using System.Data;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using lib.data;
using lib.service;
using lib.util;
using GemBox.Spreadsheet;

namespace lib.interfaceFile
{
    /// <summary>
    /// Import worker for exchange fee rate workbooks, which are read with GemBox.Spreadsheet.
    /// </summary>
    public class UploadExchangeFeeRate : InterfaceWorkerBase
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void processExchangeFeeRateRecords(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }

        /// <summary>
        /// Both table builders return null here, so a caller has to check the result before using
        /// it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataTable buildExcelExchangeFeeRate()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataTable buildDatabaseUploadExchangeFeeRate()
        {
            return null;
        }
    }
}
