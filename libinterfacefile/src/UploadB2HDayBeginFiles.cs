using lib.data;
using lib.service;
using lib.util;
using System;
using System.Data;

namespace lib.interfaceFile {
    /// <summary>
    /// Loads the B2H day-begin files: positions, product XML and settlement trade matching, the
    /// file chosen by the profile's Name. A text file is separated by the profile's column_seperator,
    /// its first line naming the fields (the columns of the table).
    /// </summary>
    public class UploadB2HDayBeginFiles : InterfaceWorkerBase {
        ParameterRow importInfo;

        public override void processFile(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            importInfo = a_importInfo;
            switch (a_importInfo.Name) {
                case "UploadB2HPos": process_b2h_pos_txt(a_file, a_sysdate, a_importInfo); break;
                case "UploadB2HProd": process_b2h_prod_xml(a_file, a_sysdate, a_importInfo); break;
                case "UploadB2HSettleTradeMatch": process_b2h_settle_trade_match_txt(a_file, a_sysdate, a_importInfo); break;
            }
        }

        public void process_b2h_pos_txt(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            CSVUtil l_csv = new CSVUtil { import_file = a_file, import_table = "b2h_position" };
            l_csv.setColumnSeperator(a_importInfo.column_seperator);
            l_csv.setHeaderLine("Y");
            l_csv.importAllToTable();
        }

        // <products><product><product_code>..</product_code>..</product>..</products>: one row a product
        public void process_b2h_prod_xml(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            DataSet l_set = new DataSet();
            l_set.ReadXml(a_file);
            dbEngine.bulkCopyData(l_set.Tables[0], "b2h_product");
        }

        public void process_b2h_settle_trade_match_txt(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            CSVUtil l_csv = new CSVUtil { import_file = a_file, import_table = "b2h_settle_trade_match" };
            l_csv.setColumnSeperator(a_importInfo.column_seperator);
            l_csv.setHeaderLine("Y");
            l_csv.importAllToTable();
        }

        public ParameterRow getParamRow() {
            return importInfo;
        }
    }
}
