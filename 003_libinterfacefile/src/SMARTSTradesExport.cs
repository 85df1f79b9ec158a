using lib.data;
using lib.process;
using System;
using System.IO;

namespace lib.interfaceFile
{
    public class SMARTSTradesExport : IInterfaceFile {
        string processFile;
        ParameterRow importInfo;
        DateTime l_date;
        FileInfo _fileInfo;
        public FileInfo fileInfo { get => _fileInfo; set => _fileInfo = value; }

        /// <summary>
        /// Stores the file path and import parameters only; the system date argument is ignored.
        /// </summary>
        public SMARTSTradesExport(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            importInfo = a_importInfo;
        }

        /// <summary>
        /// Always returns 0 without reading the file.
        /// </summary>
        public int process() {
            return 0;
        }

        public ParameterRow getParamRow() { return this.importInfo; }
    }
}
