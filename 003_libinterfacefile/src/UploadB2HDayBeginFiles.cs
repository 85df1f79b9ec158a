using lib.data;
using lib.service;
using lib.util;
using System;

namespace lib.interfaceFile {
    /// <summary>
    /// Loads the B2H day-begin files: positions, product XML and settlement trade matching.
    /// </summary>
    public class UploadB2HDayBeginFiles : InterfaceWorkerBase {

        public override void processFile(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {

        }

        public void process_b2h_pos_txt(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {

        }

        public void process_b2h_prod_xml(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {

        }

        public void process_b2h_settle_trade_match_txt(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {

        }

        public ParameterRow getParamRow() {
            return null;


        }
    }
}
