using lib.data;
using lib.service;
using System;
using System.IO;

namespace lib.interfaceFile {
    /// <summary>
    /// Exports to the RALNENIX Bloomberg interface file for the export date.
    /// </summary>
    public class RALNENIXBloombergExport : IInterfaceFile {
        String processFile;
        ParameterRow importInfo;
        DateTime export_date;

        public FileInfo fileInfo {
            get;
            set;
        }

        public RALNENIXBloombergExport(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
        }
        public int process() {
            return 0;
        }

        /// <summary>
        /// Returns the parameter row held by this instance.
        /// </summary>
        public ParameterRow getParamRow() {
            return importInfo;
        }
    }
}
