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
        /// Static, so it works only on the table and arguments it is given and does not use the
        /// instance's import state.
        /// </summary>
        public static void parseTP011(DataTable dt, string fileName, System.DateTime a_create_time)
        {
        }
    }
}
