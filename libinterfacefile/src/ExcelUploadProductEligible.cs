/*
 * Copies the first worksheet of the workbook at a_file, as read by ExcelUtil, into the profile's
 * upload table in one bulk copy.
 */
using System;
using GemBox.Spreadsheet;
using lib.data;
using lib.service;
using lib.util;

namespace lib.interfaceFile {
    public class ExcelUploadProductEligible : InterfaceWorkerBase {
        public override void processFile(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            System.Data.DataTable l_table = new System.Data.DataTable();
            ExcelUtil.readFirstSheetExcelFile(ref l_table, a_file, updateReadOnlyExcel: false);
            dbEngine.bulkCopyData(l_table, a_importInfo.upload_table_name);
        }
    }
}
