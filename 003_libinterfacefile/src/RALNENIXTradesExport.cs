using lib.data;
using lib.service;
using lib.util;
using System;
using System.IO;


namespace lib.interfaceFile
{
    /// <summary>
    /// Exports trades for the import row and date given to the constructor.
    /// </summary>
    public class RALNENIXTradesExport : IInterfaceFile
    {
        private string processFile = string.Empty;
        private ParameterRow importInfo = null;
        /// <summary>
        /// Stays at NullDate until a date is set.
        /// </summary>
        private System.DateTime l_date = AppUtil.NullDate;

        private FileInfo _fileInfo = null;
        public FileInfo fileInfo
        {
            get { return _fileInfo; }
            set
            {
                _fileInfo = value;
            }
        }

        public RALNENIXTradesExport(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }

        /// <summary>
        /// Returns the number of records exported.
        /// </summary>
        public int process()
        {

            return 0;
        }

        public ParameterRow getParamRow()
        {


            return null;
        }

    }
}
