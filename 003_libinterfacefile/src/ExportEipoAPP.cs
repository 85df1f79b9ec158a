using System;
using System.Data;
using System.IO;
using System.Linq;
using GemBox.Spreadsheet;
using lib.data;
using lib.service;
using lib.util;

namespace lib.interfaceFile {
    /// <summary>
    /// Exports IPO application rows as a fixed-width file.
    /// </summary>
    public class ExportEipoAPP : InterfaceWorkerBase {
        public override MemoryStream getStream(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            return null;
        }

        public ParameterRow getParamRow() {
            return null;
        }

        private string PadRight(object obj, int totalWidth) {
            return null;
        }

        private string ObjToString(Object obj) {
            return null;
        }

        /// <summary>
        /// Maps the source ID type code to the one used in the export.
        /// </summary>
        public string converterIDType(string idTYpe) {

            return null;
        }

        /// <summary>
        /// The ID number can depend on its type and on other fields of the same row.
        /// </summary>
        public string converterIDNumer(string idType, string idNumber, DataRow row) {
            return null;
        }


        // Don't use, both APP table & APPDNY table the structures are same, can just insert all rows from both tables to
        // empty APP table exists in upload to B2H area
        public void MergeDataTable(DataTable dtApp, DataTable dtAppDel) {
        }

        /// <summary>
        /// Builds the table of IPO applications that gets uploaded.
        /// </summary>
        public DataTable CreateUploadProductIpoApp() {
            return null;
        }


    }
}
