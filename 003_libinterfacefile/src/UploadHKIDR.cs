using lib.data;
using lib.service;
using lib.util;
using System;
using System.Data.Common;
using lib.reference;
using GemBox.Spreadsheet;

namespace lib.interfaceFile {
    /// <summary>
    /// Uploads investor identification files: results, full image, mappings and client types.
    /// </summary>
    public class UploadHKIDR : InterfaceWorkerBase {

        public override void processFile(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
        }

        private void processResult(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {

        }

        private void processFullImage(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {

        }

        private void processMappingFromBOS(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {

        }

        private void processMappingFromeBroker(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {

        }

        private void processClientType(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {

        }

        private void parseBCANAffiliate(string type, string path, string zip_format) {

        }

        private void processRptResult(String a_file, String l_upload_type, DateTime a_sysdate, ParameterRow a_importInfo) {

        }
    }
}
