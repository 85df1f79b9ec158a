/*
 * Bulk-copies a comma-separated file, read through processCSV, into the upload table named by the
 * import parameters. The constructor only stores the file path and the parameters. process() reads
 * and loads the file in one call, asking the object repository for the database engine each time.
 */
using System;
using System.IO;
using System.Data;

using lib.data;
using lib.util;
using lib.service;

namespace lib.interfaceFile
{
    public class AssignmentSummary : IInterfaceFile
    {
        private string processFile = string.Empty;
        private ParameterRow importInfo = null;
        private FileInfo _fileInfo = null;
        public FileInfo fileInfo
        {
            get { return _fileInfo; }
            set
            {
                _fileInfo = value;
            }
        }

        public AssignmentSummary(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processFile = a_file;
            importInfo = a_importInfo;
        }

        /// <summary>
        /// Reads the comma-separated file, its first line naming the columns.
        /// </summary>
        public DataTable processCSV(string filename)
        {
            CSVUtil csv = new CSVUtil();
            csv.import_file = filename;
            csv.setHeaderLine("Y");
            DataTable dt = csv.createColDefinationTable();
            csv.importToTable(dt);
            return dt;
        }

        public int process()
        {
            IDBEngine dbEngine = ObjectRepository.getServerService(ServiceNames.DB_ENGINE) as IDBEngine;
            // The count returned is whatever bulkCopyData reports for the parsed table; the
            // columns are those named by the file's header line.
            return dbEngine.bulkCopyData(processCSV(processFile), importInfo.upload_table_name);
        }
    }
}
