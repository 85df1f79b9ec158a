using lib.data;
using lib.service;
using lib.util;
using System;
using System.Data.OleDb;
using lib.reference;
using lib.info;

namespace lib.interfaceFile {
    /// <summary>
    /// Loads a DBF file over OleDb into the upload table named in the settings.
    /// </summary>
    public class UploadDBFInterface : InterfaceWorkerBase {
        FormulaCalcCommon calc;

        string l_upload_table_name;

        string l_user;
        string l_seq;
        string l_dbf_con_str;
        string l_sql;

        /// <summary>
        /// Lists the columns that are read as decimals.
        /// </summary>
        string l_decimal_cols;
        DateTime l_time;

        private void initSetting(ParameterRow a_importInfo) {
        }

        public override void processFile(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
        }

        public void processDBF(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
        }
    }
}
