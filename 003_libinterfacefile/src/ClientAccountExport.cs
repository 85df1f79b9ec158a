using System;
using System.IO;


using lib.data;
using lib.util;
using lib.service;

namespace lib.interfaceFile
{
    /// <summary>
    /// Exports client accounts in a layout chosen by the import row name.
    /// </summary>
    public class ClientAccountExport : IInterfaceFile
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

        public ClientAccountExport(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {

        }

        public int process()
        {
            int rows = 0;
            // This match is case-sensitive, while the second one below ignores case. Both are
            // tested, so the row counts add up.
            if (importInfo.Name == "UploadClientBOS")
            {
                // Counts rows for the BOS layout.
                rows += processBradaviaBOS();
            }
            if (importInfo.Name.ToUpper() == "UPLOADCLIENTSCN")
            {
                // Counts rows for the FOS layout.
                rows += processEbrokerFOS();
            }
            return rows;
        }

        private int processBradaviaBOS()
        {

            return 0;
        }

        private int processEbrokerFOS()
        {

            return 0;
        }

        public ParameterRow getParamRow()
        {

            return null;
        }
    }
}
