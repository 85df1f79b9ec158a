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
            processFile = a_file;
            sysdate = a_sysdate;
            importInfo = a_importInfo;
        }

        /// <summary>
        /// The comma-separated file's cells by position (columns A, B, C...; its header line
        /// skipped), with the closing-price columns that a parse* method fills added after them.
        /// </summary>
        public DataTable parseFile(string filename) {
            CSVUtil csv = new CSVUtil();
            csv.import_file = filename;
            csv.setHeaderLine("Y");
            DataTable dt = new DataTable();
            csv.importToTable(dt);
            dt.Columns.Add("product_code");
            dt.Columns.Add("price_date");
            dt.Columns.Add("close_price");
            dt.Columns.Add("create_time", typeof(DateTime));
            return dt;
        }

        /// <summary>
        /// Parses the file in the layout that the profile's action_code names and stores the
        /// closing prices in its upload table; an unknown layout stores nothing.
        /// </summary>
        public int process() {
            DateTime create_time = DateTime.Now;
            DataTable dt = parseFile(processFile);
            switch (importInfo.action_code.ToUpper()) {
                case "ASCLOSPRIC": parseASCLOSPRIC(dt, processFile, create_time); break;
                case "CTFCLOSPRIC": parseCTFCLOSPRIC(dt, processFile, create_time); break;
                case "HARCC": parseHARCC(dt, processFile, create_time); break;
                case "IFAST": dt = parseIfastCSV(processFile, create_time); break;
                case "SCB": dt = parseScbCSV(processFile, create_time); break;
                case "AASTOCK": dt = parseAAStock(processFile, create_time); break;
                case "BRADAVIA": parseBRADAVIA(dt, processFile, create_time); break;
                case "ALL": parseAll(dt, processFile, create_time); break;
                case "CCOG": parseCCOG(dt, processFile, create_time); break;
                case "QMIS": parseQMIS(dt, processFile, create_time); break;
                case "OBBERA": parseObbeRa(dt, processFile, create_time); break;
                case "WELMELIO": parseWELMELIO(dt, processFile, create_time); break;
                default: return 0;
            }
            IDBEngine dbEngine = ObjectRepository.getServerService(ServiceNames.DB_ENGINE) as IDBEngine;
            return dbEngine.bulkCopyData(dt, importInfo.upload_table_name);
        }

        /// <summary>
        /// parse Closing Price from ascendent 
        /// usa us stock eod: Symbol, Date (yyyyMMdd), Open, High, Low, Close, Volume
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="fileName"></param>
        /// <param name="a_create_time"></param>
        public void parseASCLOSPRIC(DataTable dt, string fileName, DateTime a_create_time) {
            // Walks every row of the parsed table; an empty table means no iterations.
            for (int i = 0; i < dt.Rows.Count; i++) {
                dt.Rows[i]["product_code"] = dt.Rows[i][0].ToString().Trim();
                dt.Rows[i]["price_date"] = dt.Rows[i][1];
                dt.Rows[i]["close_price"] = dt.Rows[i][5];
                dt.Rows[i]["create_time"] = a_create_time;
            }

        }

        /// <summary>
        /// parseCTFCLOSPRIC: Date (yyyyMMdd), Code, Close
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="fileName"></param>
        /// <param name="a_create_time"></param>
        public void parseCTFCLOSPRIC(DataTable dt, string fileName, DateTime a_create_time) {
            for (int i = 0; i < dt.Rows.Count; i++) {
                dt.Rows[i]["product_code"] = dt.Rows[i][1].ToString().Trim();
                dt.Rows[i]["price_date"] = dt.Rows[i][0];
                dt.Rows[i]["close_price"] = dt.Rows[i][2];
                dt.Rows[i]["create_time"] = a_create_time;
            }
        }

        /// <summary>
        /// parseHARCC: Code, Name, Close, Date (yyyyMMdd)
        /// </summary>
        public void parseHARCC(DataTable dt, string fileName, DateTime a_create_time) {
            for (int i = 0; i < dt.Rows.Count; i++) {
                dt.Rows[i]["product_code"] = dt.Rows[i][0].ToString().Trim();
                dt.Rows[i]["price_date"] = dt.Rows[i][3];
                dt.Rows[i]["close_price"] = dt.Rows[i][2];
                dt.Rows[i]["create_time"] = a_create_time;
            }
        }

        /// <summary>
        /// parseIfastCSV: Fund Code, Fund Name, NAV Date (yyyyMMdd), NAV
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="a_create_time"></param>
        /// <returns></returns>
        public DataTable parseIfastCSV(string fileName, DateTime a_create_time) {
            CSVUtil csv = new CSVUtil();
            csv.import_file = fileName;
            csv.setHeaderLine("Y");
            csv.colDefinition = "product_code,product_name,price_date,close_price";
            DataTable dt = csv.createColDefinationTable();
            dt.Columns.Add("create_time", typeof(DateTime)).DefaultValue = a_create_time;
            csv.importToTable(dt);
            return dt;
        }

        /// <summary>
        /// parseScbCSV: Price Date (yyyyMMdd), Product Code, Price
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="a_create_time"></param>
        /// <returns></returns>
        public DataTable parseScbCSV(string fileName, DateTime a_create_time) {
            CSVUtil csv = new CSVUtil();
            csv.import_file = fileName;
            csv.setHeaderLine("Y");
            csv.colDefinition = "price_date,product_code,close_price";
            DataTable dt = csv.createColDefinationTable();
            dt.Columns.Add("create_time", typeof(DateTime)).DefaultValue = a_create_time;
            csv.importToTable(dt);
            return dt;
        }


        /// <summary>
        /// parseAAStock: Code, Name, Close; the prices are of the run date
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="a_create_time"></param>
        /// <returns></returns>
        public DataTable parseAAStock(string fileName, DateTime a_create_time) {
            CSVUtil csv = new CSVUtil();
            csv.import_file = fileName;
            csv.setHeaderLine("Y");
            csv.colDefinition = "product_code,product_name,close_price";
            DataTable dt = csv.createColDefinationTable();
            dt.Columns.Add("price_date", typeof(DateTime)).DefaultValue = sysdate.Date;
            dt.Columns.Add("create_time", typeof(DateTime)).DefaultValue = a_create_time;
            csv.importToTable(dt);
            return dt;
        }

        /// <summary>
        /// parseBRADAVIA: Code, ISIN, Date (yyyyMMdd), Close
        /// </summary>
        public void parseBRADAVIA(DataTable dt, string fileName, DateTime a_create_time) {
            for (int i = 0; i < dt.Rows.Count; i++) {
                dt.Rows[i]["product_code"] = dt.Rows[i][0].ToString().Trim();
                dt.Rows[i]["price_date"] = dt.Rows[i][2];
                dt.Rows[i]["close_price"] = dt.Rows[i][3];
                dt.Rows[i]["create_time"] = a_create_time;
            }
        }

        /// <summary>
        /// parseAll  the four data types can be separated in four functions
        /// (CCOG, QMIS, ObbeRa and WELMELIO files share its layout: Code, Date (yyyyMMdd), Close)
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="a_file"></param>
        /// <param name="a_create_time"></param>
        public void parseAll(DataTable dt, string a_file, DateTime a_create_time) {
            for (int i = 0; i < dt.Rows.Count; i++) {
                dt.Rows[i]["product_code"] = dt.Rows[i][0].ToString().Trim();
                dt.Rows[i]["price_date"] = dt.Rows[i][1];
                dt.Rows[i]["close_price"] = dt.Rows[i][2];
                dt.Rows[i]["create_time"] = a_create_time;
            }
        }

        public void parseCCOG(DataTable dt, string fileName, DateTime a_create_time) {
            parseAll(dt, fileName, a_create_time);
        }

        public void parseQMIS(DataTable dt, string fileName, DateTime a_create_time) {
            parseAll(dt, fileName, a_create_time);
        }

        public void parseObbeRa(DataTable dt, string fileName, DateTime a_create_time) {
            parseAll(dt, fileName, a_create_time);
        }

        public void parseWELMELIO(DataTable dt, string fileName, DateTime a_create_time) {
            parseAll(dt, fileName, a_create_time);
        }
    }
}
