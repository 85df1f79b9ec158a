using lib.data;
using lib.service;
using System;
using System.IO;

namespace lib.interfaceFile {
    /// <summary>
    /// Exports RALNENIX trades, leaving out the excluded markets.
    /// </summary>
    public class RALNENIXTradesExcludeMarketsExport : IInterfaceFile {
        String processFile;
        ParameterRow importInfo;
        DateTime l_date;

        public FileInfo fileInfo {
            get;
            set;
        }

        public RALNENIXTradesExcludeMarketsExport(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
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
