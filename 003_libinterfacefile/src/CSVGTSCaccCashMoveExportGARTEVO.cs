using System;
using System.Data.OleDb;
using System.IO;
using System.Runtime.CompilerServices;
using lib.data;
using lib.service;
using lib.util;

namespace lib.interfaceFile
{
    /// <summary>
    /// This part is for upload DBCR transaction result to GTS. 
    /// </summary>
    public class CSVGTSCaccCashMoveExportGARTEVO : IInterfaceFile
    {
        private string processFile;
        private ParameterRow importInfo = null;
        /// <summary>
        /// Kept as a field so process(), which takes no arguments, can use the date passed to the
        /// constructor.
        /// </summary>
        private DateTime l_date;

        private FileInfo fileInfoValue;

        public FileInfo fileInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.fileInfoValue;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CSVGTSCaccCashMoveExportGARTEVO(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }

        /// <summary>
        /// Returns a count of records, and zero when nothing is written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int process()
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterRow getParamRow()
        {
            return default(ParameterRow);
        }
    }
}
