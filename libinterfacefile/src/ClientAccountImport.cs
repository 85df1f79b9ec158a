/*
 * Imports one client-account file into the profile's upload table. The constructor keeps the file
 * path and the profile. process reads the file through process_client_account_csv, which applies
 * the profile's separator, text qualifier and header-line setting, then bulk copies the resulting
 * table and returns the copy's result. The database engine is looked up from the server service
 * repository when the object is constructed.
 */
using System;
using System.Data;
using lib.data;
using System.IO;
using lib.util;
using lib.service;
using lib.reference;
using GemBox.Spreadsheet;

namespace lib.interfaceFile {
    public class ClientAccountImport : IInterfaceFile {
        string processFile;
        ParameterRow importInfo;
        IDBEngine dbEngine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
        bool returnDateNotSame;

        public FileInfo fileInfo {
            get;
            set;
        }

        /// <summary>
        /// a_sysdate is not stored; only the file path and the profile are kept.
        /// </summary>
        public ClientAccountImport(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            importInfo = a_importInfo;
        }

        /// <summary>
        /// process_client_account_csv
        /// </summary>
        /// <returns></returns>
        public DataTable process_client_account_csv(string fileName) {
            CSVUtil csv = new CSVUtil();
            csv.setColumnSeperator(importInfo.column_seperator);
            csv.setStrText(importInfo.text_identifier);
            csv.import_file = fileName;
            csv.import_table = importInfo.upload_table_name;
            csv.setHeaderLine(importInfo.header_line);
            DataTable tableImport = csv.createColDefinationTable();
            csv.importToTable(tableImport);
            return tableImport;
        }

        public DataTable processClientAccBayes() {

            return null;

        }

        /// <summary>
        /// process
        /// </summary>
        /// <returns></returns>
        public int process() {

            // Reads the path given to the constructor, and copies into the same upload table that
            // the import was configured with.
            return dbEngine.bulkCopyData(process_client_account_csv(processFile), importInfo.upload_table_name);
        }

        /// <summary>
        /// processCsvGtsGARTEVO
        /// </summary>
        /// <returns></returns>
        public DataTable processCsvGtsGARTEVO() {

            return null;

        }

        public DataTable processCsvNew() {

            Console.WriteLine("Start Process processCsvNew InterfaceFile:{0}", processFile);
            return null;

        }

        public ParameterRow getParamRow() {
            return importInfo;
        }
    }
}
