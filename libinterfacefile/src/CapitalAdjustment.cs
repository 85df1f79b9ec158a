using System;
using System.IO;
using System.Data;

using lib.data;
using lib.util;
using lib.service;

namespace lib.interfaceFile
{
    /// <summary>
    /// Imports capital-adjustment events from TP011 files.
    /// </summary>
    public class CapitalAdjustment : IInterfaceFile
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

        System.DateTime sysdate;

        public CapitalAdjustment(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processFile = a_file;
            sysdate = a_sysdate;
            importInfo = a_importInfo;
        }

        public DataTable parseFile(string filename)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("class_code");
            dt.Columns.Add("effective_date");
            dt.Columns.Add("event_type");
            dt.Columns.Add("adjust_factor");
            dt.Columns.Add("create_time", typeof(DateTime));
            parseTP011(dt, filename, DateTime.Now);
            return dt;
        }

        public int process()
        {
            IDBEngine dbEngine = ObjectRepository.getServerService(ServiceNames.DB_ENGINE) as IDBEngine;
            return dbEngine.bulkCopyData(parseFile(processFile), importInfo.upload_table_name);
        }

        /// <summary>
        /// Static, so it works only on the table and arguments it is given and does not use the
        /// instance's import state. The file is comma-separated, a header line first, then one
        /// event a line in the table's column order (the create time last, not in the file).
        /// </summary>
        public static void parseTP011(DataTable dt, string fileName, System.DateTime a_create_time)
        {
            CSVUtil csv = new CSVUtil();
            csv.import_file = fileName;
            csv.setHeaderLine("Y");
            dt.Columns["create_time"].DefaultValue = a_create_time;
            csv.importToTable(dt);
        }
    }
}
