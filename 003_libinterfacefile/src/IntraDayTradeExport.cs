using lib.data;
using lib.process;
using System;
using System.IO;

using lib.common;
using System.Windows.Forms;

namespace lib.interfaceFile
{
    public class IntraDayTradeExport : IInterfaceFile {
        string processFile;
        ParameterRow importInfo;
        FileInfo _fileInfo;
        public FileInfo fileInfo { get => _fileInfo; set => _fileInfo = value; }

        public IntraDayTradeExport(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            importInfo = a_importInfo;
        }

        public int process() {
            return 0;
        }

        public ParameterRow getParamRow() { return this.importInfo; }
    }
}
