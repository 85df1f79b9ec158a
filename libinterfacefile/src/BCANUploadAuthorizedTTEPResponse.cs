/*
 * Loads a TTEP response file into the upload table named by the import parameters. processFile
 * stores the path, date, parameters and logon user, sets fileInfo, then runs process(). process()
 * parses the file and bulk-copies the rows; it returns the copied count, but processFile drops it.
 */
using System;
using System.IO;
using System.Data;

using lib.data;
using lib.util;
using lib.service;

namespace lib.interfaceFile
{
    public class BCANUploadAuthorizedTTEPResponse : InterfaceWorkerBase
    {
        private string processfile = string.Empty;
        private string currentLogonUser = "";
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

        System.DateTime sysdate;

        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processfile = a_file;
            sysdate = a_sysdate;
            importInfo = a_importInfo;
            currentLogonUser = a_importInfo.GetString("LOGON_USER");
            fileInfo = new FileInfo(a_file);
            process();
        }

        public DataTable parseFile(string filename)
        {
            return parseTTEPResponse(filename, DateTime.Now);
        }

        public int process()
        {
            return dbEngine.bulkCopyData(parseFile(processfile), importInfo.upload_table_name);
        }

        /// <summary>
        /// Parses one response file, using a_create_time as the time stamp for the rows it creates.
        /// The file is comma-separated, its first line naming the fields (ttep_code,status,reject_reason).
        /// </summary>
        public DataTable parseTTEPResponse(string fileName, System.DateTime a_create_time)
        {
            CSVUtil l_csv = new CSVUtil();
            l_csv.import_file = fileName;
            l_csv.setHeaderLine("Y");
            DataTable l_table = l_csv.createColDefinationTable();
            // The column is added before the import so that each row the import creates takes
            // a_create_time as its default. parseFile passes the current clock here, not the
            // system date.
            l_table.Columns.Add("create_time", typeof(DateTime)).DefaultValue = a_create_time;
            l_csv.importToTable(l_table);
            return l_table;
        }
    }
}
