/*
 * Bulk-copies a delimited file straight into the upload table named by its import parameters, with
 * no change to the rows. processCsv parses with the separator, text qualifier and header line
 * settings from the parameter row; process hands its table to bulkCopyData and returns that count;
 * getParamRow reads this interface's UPLOAD row from Params_UploadExportFile.
 */
using System;
using System.Data;
using System.IO;
using lib.common;
using lib.data;
using lib.info;
using lib.service;
using lib.util;

namespace lib.interfaceFile
{
    public class CSVUploadVisionShortsellTradingGroup : IInterfaceFile
    {
        //Add interface dependent properties here
        IDBEngine dbEngine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
        string processFile;
        ParameterRow importInfo;
        DateTime l_date;

        //Define your functions and procedures here
        public FileInfo fileInfo { get; set; }

        public CSVUploadVisionShortsellTradingGroup(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            this.processFile = a_file;
            this.l_date = a_sysdate;
            this.importInfo = a_importInfo;
        }

        /// <summary>
        /// Uses the processFile argument, not the field, so the same settings can parse another
        /// file; the table columns come from createColDefinationTable.
        /// </summary>
        public DataTable processCsv(string processFile)
        {
            var csv = new CSVUtil();
            csv.setColumnSeperator(importInfo.column_seperator);
            csv.setStrText(importInfo.text_identifier);
            csv.import_file = processFile;
            csv.import_table = importInfo.upload_table_name;
            csv.setHeaderLine(importInfo.header_line);
            var tableImport = csv.createColDefinationTable();
            csv.importToTable(tableImport);
            return tableImport;
        }

        public int process()
        {
            return dbEngine.bulkCopyData(processCsv(processFile), importInfo.upload_table_name);
        }

        public ParameterRow getParamRow()
        {
            // Returns the single parameter row whose interface_id is this class name; it is read
            // fresh and is separate from the constructor's importInfo.
            return dbEngine.qerySingleDataParameter("select * from Params_UploadExportFile where type = 'UPLOAD' and interface_id = 'CSVUploadVisionShortsellTradingGroup'", dbEngine.createParameterList());
        }
    }
}
