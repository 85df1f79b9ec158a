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

        public SMARTSTradesExport(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            importInfo = a_importInfo;
            l_date = a_sysdate;
        }

        /// <summary>
        /// Writes the trades of the day for SMARTS surveillance to the file as RALNENIXTradesExport does, with
        /// this profile's separator and header line; returns their number.
        /// </summary>
        public int process() {
            return new RALNENIXTradesExport(processFile, l_date, importInfo).process();
        }

        public ParameterRow getParamRow() { return this.importInfo; }
    }
}
