using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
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
        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            // These fields have to be set before process() runs, because it reads them instead of
            // taking parameters.
            processfile = a_file;
            // The logon user is read from the import settings under the key LOGON_USER.
            currentLogonUser = a_importInfo.GetString("LOGON_USER");
            importInfo = a_importInfo;
            // This goes through the fileInfo property, so any logic in its setter runs.
            fileInfo = new System.IO.FileInfo(processfile);

            // processFile returns void, so this count never reaches the caller.
            int count = process();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable parseFile(string filename)
        {
            return default(DataTable);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int process()
        {
            return 0;
        }

        /// <summary>
        /// The create time is passed in rather than read inside, so every row from one file can
        /// share one timestamp.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable parseBCANResponse(string fileName, DateTime a_create_time)
        {
            return default(DataTable);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void parseBCANAffiliate(string type, string path, string zip_format)
        {
        }
    }
}
