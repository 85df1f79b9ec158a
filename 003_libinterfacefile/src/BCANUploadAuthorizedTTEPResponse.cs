using System;
using System.IO;
using System.Data;

using lib.data;
using lib.util;
using lib.service;

namespace lib.interfaceFile
{
    /// <summary>
    /// Reads the exchange's response to an authorised-number list back into a table.
    /// </summary>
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

        /// <summary>
        /// This is the worker entry point, while process() returns a count for the same import.
        /// </summary>
        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }

        public DataTable parseFile(string filename)
        {
            return null;
        }

        public int process()
        {
            return 0;
        }

        /// <summary>
        /// Parses one response file, using a_create_time as the time stamp for the rows it creates.
        /// </summary>
        public DataTable parseTTEPResponse(string fileName, System.DateTime a_create_time)
        {
            return null;
        }
    }
}
