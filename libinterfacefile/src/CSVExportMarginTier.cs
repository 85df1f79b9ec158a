/*
 * Writes every row of margin_tier to the target file as delimited text, using the separator and
 * header setting from the export profile given to the constructor. The database engine is fetched
 * from the service repository when the object is built, so that service must be registered before
 * construction.
 */
using System;
using System.Collections.Concurrent;
using System.Data.OleDb;
using System.IO;
using lib.data;
using lib.service;
using lib.util;

namespace lib.interfaceFile
{
    public class CSVExportMarginTier : IInterfaceFile
    {
        private string processFile;
        private ParameterRow exportInfo = null;
        /// <summary>
        /// Resolved once per instance at construction; process uses it for its single query.
        /// </summary>
        private IDBEngine dbEngine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);

        private FileInfo fileInfoValue;

        public FileInfo fileInfo
        {
            get
            {
                return this.fileInfoValue;
            }

            set
            {
                this.fileInfoValue = value;
            }
        }

        public CSVExportMarginTier(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            this.processFile = a_file;
            this.exportInfo = a_exportInfo;
        }

        /// <summary>
        /// Writes the margin tiers (the table CSVUploadMarginTier fills) to the file. Returns a
        /// count of records, and zero when nothing is written.
        /// </summary>
        public int process()
        {
            var csv = new CSVUtil();
            csv.setColumnSeperator(exportInfo.column_seperator);
            csv.setHeaderLine(exportInfo.header_line);
            csv.export_file = processFile;
            // There is no date filter, so every stored tier goes out, sorted by business date and
            // then by product so that one day's rows sit together.
            csv.export_table = dbEngine.qeryDataTable("SELECT product_code, margin_tier, buss_date FROM margin_tier ORDER BY buss_date, product_code");
            csv.exportTable();
            // The count is read back from the exported table itself, so it counts data rows only,
            // not any header line.
            return csv.export_table.Rows.Count;
        }

        public ParameterRow getParamRow()
        {
            return this.exportInfo;
        }
    }
}
