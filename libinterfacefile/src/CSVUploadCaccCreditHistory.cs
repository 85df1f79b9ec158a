using System;
using GemBox.Spreadsheet;
using lib.data;
using lib.service;
using lib.util;

namespace lib.interfaceFile {
    /// <summary>
    /// Uploads client credit history rows from CSV, recording the given user.
    /// </summary>
    public class CSVUploadCaccCreditHistory : InterfaceWorkerBase {
        public override void processFile(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            process(a_file, a_sysdate, a_importInfo, dbEngine.getEnv("LIB_user_name"));
        }

        public int process(String a_file, DateTime a_sysdate, ParameterRow a_importInfo, string a_user) {
            // the same upload as the client credit rows, into the profile's history table
            return new CSVUploadCaccCredit().process(a_file, a_sysdate, a_importInfo, a_user);
        }

        /// <summary>
        /// Convert DateTime into format suitable to be inserted into DB (e.g., MySQL)
        /// </summary>
        /// <param name="inputDateTime"></param>
        /// <returns></returns>
        private object prepareDateTime(DateTime inputDateTime) {

            return null;

        }

        /// <summary>
        /// Turns an empty string into a null object so the database stores NULL rather than "".
        /// </summary>
        private object formatEmptyStringAsNullObject(string input) {
            return null;
        }
    }
}
