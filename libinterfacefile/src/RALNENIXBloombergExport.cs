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
            processFile = a_file;
            export_date = a_sysdate;
            importInfo = a_importInfo;
        }

        /// <summary>
        /// Writes the trades of the export date to the file as RALNENIXTradesExport does, with this profile's
        /// separator and header line; returns their number.
        /// </summary>
        public int process() {
            return new RALNENIXTradesExport(processFile, export_date, importInfo).process();
        }

        /// <summary>
        /// Returns the parameter row held by this instance.
        /// </summary>
        public ParameterRow getParamRow() {
            return importInfo;
        }
    }
}
