using System;
using System.Data;
using System.IO;

using GemBox.Spreadsheet;

using lib.data;
using lib.service;
using lib.util;
using lib.reference;

namespace lib.interfaceFile {
    /// <summary>
    /// Closing price import; each parse* method handles one source layout and takes the file's
    /// create time alongside the rows.
    /// </summary>
    public class ClosingPrice : IInterfaceFile {
        String processFile;
        String currentLogonUser;
        ParameterRow importInfo;
        DateTime sysdate;

        public FileInfo fileInfo {
            get;
            set;
        }

        public ClosingPrice(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
        }

        public DataTable parseFile(string filename) {

            return null;
        }

        public int process() {

            return 0;
        }

        /// <summary>
        /// parse Closing Price from ascendent 
        /// usa us stock eod
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="fileName"></param>
        /// <param name="a_create_time"></param>
        public void parseASCLOSPRIC(DataTable dt, string fileName, DateTime a_create_time) {
            // Walks every row of the parsed table; an empty table means no iterations.
            for (int i = 0; i < dt.Rows.Count; i++) {

            }

        }

        /// <summary>
        /// parseCTFCLOSPRIC
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="fileName"></param>
        /// <param name="a_create_time"></param>
        public void parseCTFCLOSPRIC(DataTable dt, string fileName, DateTime a_create_time) {

        }

        public void parseHARCC(DataTable dt, string fileName, DateTime a_create_time) {

        }

        /// <summary>
        /// parseIfastCSV
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="a_create_time"></param>
        /// <returns></returns>
        public DataTable parseIfastCSV(string fileName, DateTime a_create_time) {

            return null;

        }

        /// <summary>
        /// parseScbCSV
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="a_create_time"></param>
        /// <returns></returns>
        public DataTable parseScbCSV(string fileName, DateTime a_create_time) {

            return null;

        }


        /// <summary>
        /// parseAAStock
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="a_create_time"></param>
        /// <returns></returns>
        public DataTable parseAAStock(string fileName, DateTime a_create_time) {

            return null;

        }

        public void parseBRADAVIA(DataTable dt, string fileName, DateTime a_create_time) {

        }

        /// <summary>
        /// parseAll  the four data types can be separated in four functions
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="a_file"></param>
        /// <param name="a_create_time"></param>
        public void parseAll(DataTable dt, string a_file, DateTime a_create_time) {
        }

        public void parseCCOG(DataTable dt, string fileName, DateTime a_create_time) {
        }

        public void parseQMIS(DataTable dt, string fileName, DateTime a_create_time) {
        }

        public void parseObbeRa(DataTable dt, string fileName, DateTime a_create_time) {
        }

        public void parseWELMELIO(DataTable dt, string fileName, DateTime a_create_time) {
        }
    }
}
