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
        private IDBEngine dbEngine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);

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
                this.fileInfoValue = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CSVExportMarginTier(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            this.processFile = a_file;
            this.exportInfo = a_exportInfo;
        }

        /// <summary>
        /// Writes the margin tiers (the table CSVUploadMarginTier fills) to the file. Returns a
        /// count of records, and zero when nothing is written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int process()
        {
            var csv = new CSVUtil();
            csv.setColumnSeperator(exportInfo.column_seperator);
            csv.setHeaderLine(exportInfo.header_line);
            csv.export_file = processFile;
            csv.export_table = dbEngine.qeryDataTable("SELECT product_code, margin_tier, buss_date FROM margin_tier ORDER BY buss_date, product_code");
            csv.exportTable();
            return csv.export_table.Rows.Count;
        }

        /// <summary>
        /// Gives the export settings back to the caller after processing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterRow getParamRow()
        {
            return this.exportInfo;
        }
    }
}
