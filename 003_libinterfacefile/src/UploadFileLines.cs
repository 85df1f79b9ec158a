using lib.data;
using lib.service;
using lib.util;
using System;
using lib.reference;
using System.Windows.Forms;


namespace lib.interfaceFile {
    /// <summary>
    /// Uploads a text file one line per row.
    /// </summary>
    public class UploadFileLines : InterfaceWorkerBase {

        public override void processFile(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
        }

        private void processFileLines(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
        }
    }
}
