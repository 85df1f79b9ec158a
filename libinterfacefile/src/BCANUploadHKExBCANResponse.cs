using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.IO.Compression;
using lib.data;
using lib.service;
using lib.util;
using System.Text;

namespace lib.interfaceFile
{
    /// <summary>
    /// Import worker for exchange client-identifier response files. State is kept in fields because
    /// process() takes no arguments.
    /// </summary>
    public class BCANUploadHKExBCANResponse : InterfaceWorkerBase
    {
        private string processfile;
        private string currentLogonUser;
        private ParameterRow importInfo = new ParameterRow();
        private System.IO.FileInfo fileInfoValue;
        private DateTime sysdate;
        private int currentSeq;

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

        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            // These fields have to be set before process() runs, because it reads them instead of
            // taking parameters.
            processfile = a_file;
            sysdate = a_sysdate;
            // The logon user is read from the import settings under the key LOGON_USER.
            currentLogonUser = a_importInfo.GetString("LOGON_USER");
            importInfo = a_importInfo;
            // This goes through the fileInfo property, so any logic in its setter runs.
            fileInfo = new System.IO.FileInfo(processfile);

            // processFile returns void, so this count never reaches the caller.
            int count = process();
        }

        /// <summary>
        /// A zip holds the response files of the affiliates along with ours: each of them is parsed,
        /// all with one create time.
        /// </summary>
        public DataTable parseFile(string filename)
        {
            DateTime l_create_time = DateTime.Now;
            if (!filename.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
            {
                return parseBCANResponse(filename, l_create_time);
            }
            DataTable l_table = new DataTable();
            string l_dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            ZipFile.ExtractToDirectory(filename, l_dir);
            foreach (string l_file in Directory.GetFiles(l_dir))
            {
                l_table.Merge(parseBCANResponse(l_file, l_create_time));
            }
            Directory.Delete(l_dir, true);
            return l_table;
        }

        public int process()
        {
            return dbEngine.bulkCopyData(parseFile(processfile), importInfo.upload_table_name);
        }

        /// <summary>
        /// The create time is passed in rather than read inside, so every row from one file can
        /// share one timestamp. The file is comma-separated, its first line naming the fields
        /// (bcan,status,error_code); each row also gets the file's name.
        /// </summary>
        public DataTable parseBCANResponse(string fileName, DateTime a_create_time)
        {
            CSVUtil l_csv = new CSVUtil();
            l_csv.import_file = fileName;
            l_csv.setHeaderLine("Y");
            DataTable l_table = l_csv.createColDefinationTable();
            l_table.Columns.Add("file_name", typeof(string)).DefaultValue = Path.GetFileName(fileName);
            l_table.Columns.Add("create_time", typeof(DateTime)).DefaultValue = a_create_time;
            l_csv.importToTable(l_table);
            return l_table;
        }

        private void parseBCANAffiliate(string type, string path, string zip_format)
        {
        }
    }
}
