using lib.data;
using lib.service;
using lib.util;
using System;
using System.Data;
using System.Data.Common;
using lib.reference;
using GemBox.Spreadsheet;

namespace lib.interfaceFile {
    /// <summary>
    /// Uploads investor identification files: results, full image, mappings and client types, the
    /// handler chosen by the profile's Name. Each file is comma-separated, its first line naming the
    /// fields (the columns of the handler's table); the mapping from eBroker is a workbook whose
    /// first sheet's first row names them.
    /// </summary>
    public class UploadHKIDR : InterfaceWorkerBase {

        public override void processFile(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            switch (a_importInfo.Name) {
                case "UploadHKIDRResult": processResult(a_file, a_sysdate, a_importInfo); break;
                case "UploadHKIDRFullImage": processFullImage(a_file, a_sysdate, a_importInfo); break;
                case "UploadHKIDRMappingFromBOS": processMappingFromBOS(a_file, a_sysdate, a_importInfo); break;
                case "UploadHKIDRMappingFromeBroker": processMappingFromeBroker(a_file, a_sysdate, a_importInfo); break;
                case "UploadHKIDRClientType": processClientType(a_file, a_sysdate, a_importInfo); break;
                case "UploadHKIDRRptResult": processRptResult(a_file, "RPT", a_sysdate, a_importInfo); break;
            }
        }

        private void processResult(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processRptResult(a_file, "RESULT", a_sysdate, a_importInfo);
        }

        // the full image replaces the one before
        private void processFullImage(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            dbEngine.executeNonQueryStatement("DELETE FROM hkidr_full_image");
            CSVUtil l_csv = new CSVUtil { import_file = a_file, import_table = "hkidr_full_image" };
            l_csv.setHeaderLine("Y");
            l_csv.importAllToTable();
        }

        private void processMappingFromBOS(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            CSVUtil l_csv = new CSVUtil { import_file = a_file, import_table = "hkidr_mapping" };
            l_csv.setHeaderLine("Y");
            l_csv.importAllToTable();
        }

        private void processMappingFromeBroker(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            DataTable l_table = null;
            ExcelUtil.readFirstSheetExcelFile(ref l_table, a_file, false);
            dbEngine.bulkCopyData(l_table, "hkidr_mapping");
        }

        private void processClientType(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            CSVUtil l_csv = new CSVUtil { import_file = a_file, import_table = "hkidr_client_type" };
            l_csv.setHeaderLine("Y");
            l_csv.importAllToTable();
        }

        private void parseBCANAffiliate(string type, string path, string zip_format) {

        }

        // a result file of either kind, its rows marked with the kind (upload_type)
        private void processRptResult(String a_file, String a_upload_type, DateTime a_sysdate, ParameterRow a_importInfo) {
            CSVUtil l_csv = new CSVUtil { import_file = a_file };
            l_csv.setHeaderLine("Y");
            DataTable l_table = l_csv.createColDefinationTable();
            l_table.Columns.Add("upload_type", typeof(string)).DefaultValue = a_upload_type;
            l_csv.importToTable(l_table);
            dbEngine.bulkCopyData(l_table, "hkidr_result");
        }
    }
}
