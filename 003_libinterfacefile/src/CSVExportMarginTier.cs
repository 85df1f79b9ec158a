using System;
using System.Collections.Concurrent;
using System.Data.OleDb;
using System.IO;
using System.Runtime.CompilerServices;
using lib.data;
using lib.service;
using lib.util;

namespace lib.interfaceFile
{
    /// <summary>
    /// Implements IInterfaceFile directly. The constructor takes the file, date and export
    /// settings, and process() does the work.
    /// </summary>
    public class CSVExportMarginTier : IInterfaceFile
    {
        private string processFile;
        private ParameterRow exportInfo = null;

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
        public CSVExportMarginTier(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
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

        /// <summary>
        /// Gives the export settings back to the caller after processing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterRow getParamRow()
        {
            return default(ParameterRow);
        }
    }
}
