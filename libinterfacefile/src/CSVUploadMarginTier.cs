/*
 * Loads margin tiers from a delimited file into the upload table. processCSV parses the file into
 * a DataTable using the profile's separator, text identifier and header setting. process then adds
 * the business date, create time and create user as constant columns, drops rows whose
 * product_code is not in product, and bulk-copies the rest. The engine and the user name are taken
 * when the object is built, so the service must be registered first.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using lib.data;
using lib.service;
using lib.util;
using Newtonsoft.Json;
using lib.service.impl;

namespace lib.interfaceFile
{
    /// <summary>
    /// This part is for upload margin tier value from CSV
    /// This class process the csv file, and check available or not.
    /// </summary>
    public class CSVUploadMarginTier : IInterfaceFile
    {
        private string processFile;
        private ParameterRow importInfo = null;
        private IDBEngine dbEngine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);

        private FileInfo fileInfoValue;
        /// <summary>
        /// The initial DateTime.Now is always replaced by the constructor's a_sysdate.
        /// </summary>
        private DateTime bussDate = DateTime.Now;
        /// <summary>
        /// Taken once at construction, so every row of one upload shares the same create time even
        /// if process runs later.
        /// </summary>
        private DateTime createTime = DateTime.Now;
        private string createUser;

        public FileInfo fileInfo
        {
            get
            {
                return this.fileInfoValue;
            }

            set
            {
                this.fileInfoValue = value;
            }
       }

        public CSVUploadMarginTier(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            this.processFile = a_file;
            this.bussDate = a_sysdate;
            this.importInfo = a_importInfo;
            // Read from the engine's environment at construction and stored as the constant
            // create_user of every row.
            this.createUser = dbEngine.getEnv("LIB_user_name");
        }

        public DataTable processCSV(string processFile)
        {
            var csv = new CSVUtil();
            csv.setColumnSeperator(importInfo.column_seperator);
            csv.setStrText(importInfo.text_identifier);
            csv.import_file = processFile;
            csv.import_table = importInfo.upload_table_name;
            csv.setHeaderLine(importInfo.header_line);
            // The columns come from CSVUtil's column definition, so product_code must be one of
            // them for the product check below.
            var tableImport = csv.createColDefinationTable();
            csv.importToTable(tableImport);
            return tableImport;
        }

        /// <summary>
        /// Stores the tiers of the file whose product is available (in the product table) with the
        /// business date, time and user; a row of any other product is logged and left out.
        /// </summary>
        public int process()
        {
            var tableImport = processCSV(this.processFile);
            // Each added column is a constant, supplied through DefaultValue rather than set row
            // by row.
            tableImport.Columns.Add(new DataColumn("buss_date", typeof(DateTime)) { DefaultValue = bussDate });
            tableImport.Columns.Add(new DataColumn("create_time", typeof(DateTime)) { DefaultValue = createTime });
            tableImport.Columns.Add(new DataColumn("create_user", typeof(string)) { DefaultValue = createUser });
            // Select() returns a separate array of the rows, so a row can be removed inside the
            // loop without disturbing the enumeration, as iterating tableImport.Rows would.
            foreach (DataRow row in tableImport.Select())
            {
                var parameters = dbEngine.createParameterList();
                parameters.Add(dbEngine.createParameter("product_code", row["product_code"]));
                // One lookup per row; a product with zero matches is logged and removed. Example:
                // rows for products A and B, with only A in product, leave one row to copy.
                if (dbEngine.qeryDataTable("SELECT product_code FROM product WHERE product_code = @product_code", parameters).Rows.Count == 0)
                {
                    Logger.logError("CSVUploadMarginTier: product " + row["product_code"] + " is not available, its margin tier is not uploaded (" + processFile + ")");
                    tableImport.Rows.Remove(row);
                }
            }
            // Returns the bulk copy's result for the remaining rows; a file where every product is
            // unknown leaves an empty table.
            return dbEngine.bulkCopyData(tableImport, importInfo.upload_table_name);
        }

        public ParameterRow getParamRow()
        {
            return this.importInfo;
        }
    }
}
