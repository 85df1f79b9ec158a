using System;
using System.IO;

using lib.data;
using lib.service;
using lib.util;
using lib.reference;

namespace lib.interfaceFile {
    /// <summary>
    /// Exports orders in the GARTEVO layout.
    /// </summary>
    public class ExportOrderGARTEVO : IInterfaceFile {
        String processFile;
        ParameterRow exportInfo;

        public FileInfo fileInfo {
            get;
            set;
        }

        public ExportOrderGARTEVO(String a_file, DateTime a_sysdate, ParameterRow a_exportInfo) {
        }

        /// <summary>
        /// process
        /// </summary>
        /// <returns></returns>
        public int process() {
            return 0;
        }

        public ParameterRow getParamRow() {
            return exportInfo;
        }

        private void processAFEWHANG() {
        }

        /// <summary>
        /// The order type is worked out from the type together with its hold and last release
        /// conditions.
        /// </summary>
        private string getOrderType(string a_order_type, string a_hold_release_condition, string a_last_release_condition) {

            return null;

        }

        /// <summary>
        /// Maps an internal order status to its exported code.
        /// </summary>
        private string getOrderStatus(string a_order_status) {

            return null;

        }
    }
}
