using System;
using System.IO;

using GemBox.Spreadsheet;

using lib.data;
using lib.service;
using lib.util;
using lib.reference;


namespace lib.interfaceFile {
    /// <summary>
    /// Writes the client credit export into an in-memory stream.
    /// </summary>
    public class CSVExportCaccCredit : InterfaceWorkerBase {

        public override MemoryStream getStream(String a_file, DateTime a_sysdate, ParameterRow a_exportInfo) {
            return null;
        }

        public int exportCsv(String a_file, DateTime a_sysdate, ParameterRow a_exportInfo) {
            return 0;
        }
    }
}
