using lib.data;
using lib.process;
using System;
using System.Data;
using System.IO;
using lib.common;
using lib.service;
using GemBox.Spreadsheet;

namespace lib.interfaceFile
{
    public class ExcelUploadClientAcc : IInterfaceFile
    {
        IDBEngine dbEngine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
        string processFile;
        /// <summary>
        /// Import File Information
        /// </summary>
        ParameterRow importInfo;
        
        DateTime l_date;
        FileInfo _fileInfo;
        public FileInfo fileInfo { get => _fileInfo; set => _fileInfo = value; }

        public ExcelUploadClientAcc(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            l_date = a_sysdate;
            importInfo = a_importInfo;
            
        }

        /// <summary>
        /// Reads the first worksheet, with its first row taken as column headers, as the table "Client".
        /// </summary>
        public DataTable processExcel(string processFile) {
            SpreadsheetReader excelFile = new SpreadsheetReader() {
                Path = processFile,
                HasHeader = true
            };
            DataTable dt = excelFile.readExcelFile();
            dt.TableName = "Client";

            return dt;

        } // processExcel

        /// <summary>
        /// Runs the handler of the client account file that the profile's Name gives; another name
        /// loads nothing. Returns the number of rows stored.
        /// </summary>
        public int process() {
            if (importInfo.Name == "MELBETRA BOS") {
                return processMelbetraBosExcel();
            } else if (importInfo.Name == "MELBETRA GARDENOR") {
                return processMelbetraGardenorExcel();
            } else if (importInfo.Name == "GARTEVO BOS SMS") {
                return processGartevoBosSMS(importInfo);
            }
            return 0;
        } // process

        public int processMelbetraBosExcel() {
            DataTable dt1 = processExcel(this.processFile);
            return dbEngine.bulkCopyData(dt1, importInfo.upload_table_name);
        } // processMelbetraBosExcel

        public int processMelbetraGardenorExcel() {
            DataTable dt1 = processExcel(this.processFile);
            return dbEngine.bulkCopyData(dt1, importInfo.upload_table_name);
        } // processMelbetraGardenorExcel

        /// <summary>
        /// The clients' phone numbers, each with the description of its phone type (contact_desc).
        /// </summary>
        public int processGartevoBosSMS(ParameterRow a_importInfo) {
            DataTable dt1 = processExcel(this.processFile);
            dt1.Columns.Add("contact_desc");
            foreach (DataRow row in dt1.Rows) {
                row["contact_desc"] = getContactDescription(row["phone_type"].ToString());
            }
            return dbEngine.bulkCopyData(dt1, a_importInfo.upload_table_name);
        } // processGartevoBosSMS

        /// <summary>
        /// The description of a phone type code (M, H, O, F); another code is its own description.
        /// </summary>
        protected string getContactDescription(string phoneType) {
            switch (phoneType) {
                case "M":
                    return "Mobile";
                case "H":
                    return "Home";
                case "O":
                    return "Office";
                case "F":
                    return "Fax";
                default:
                    return phoneType;
            }
        }

        public ParameterRow getParamRow() { return this.importInfo; }
    }
}
