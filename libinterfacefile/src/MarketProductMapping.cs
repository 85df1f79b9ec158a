/*
 * Imports market product mappings from a delimited file and applies them to products. parseFile
 * reads the data lines into a table. process replaces the stored mappings for the date parsed from
 * the file name and the profile's interface_name inside one database transaction. It then copies
 * each mapping's product group onto the product with the same code through parseASSTKMAP, and logs
 * the outcome. The return value is the number of mappings stored, which is 0 after any failed
 * insert or a rejected file name.
 */
using lib.common;
using lib.data;
using lib.process;
using lib.service;
using System;
using System.Data;
using System.IO;

namespace lib.interfaceFile
{
    public class MarketProductMapping : IInterfaceFile
    {
        string processFile;
        ParameterRow importInfo;
        
        DateTime sysdate;
        FileInfo _fileInfo;
        public FileInfo fileInfo { get => _fileInfo; set => _fileInfo = value; }

        public MarketProductMapping(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            importInfo = a_importInfo;
            sysdate = a_sysdate;
        }

        /// <summary>
        /// The first line is skipped as a header, and a line becomes a row only when it has at
        /// least five cells and a non-empty first cell. Text cells are trimmed, and cell 4 becomes
        /// create_date using the yyyyMMdd pattern.
        /// </summary>
        public DataTable parseFile(string filename) {
            var format = "yyyyMMdd";
            DataTable dt = new DataTable();

            dt.Columns.Add("market");
            dt.Columns.Add("product_group");
            dt.Columns.Add("product_type");
            dt.Columns.Add("product_code");
            dt.Columns.Add("create_date", typeof(DateTime));

            FileManager csvFile = new FileManager();
            csvFile.open(filename, false);

            // skip header
            _ = csvFile.readLine();

            // add data by rec
            while (csvFile.eof == false) {
                string[] item = csvFile.readLine();

                if (item != null && item.Length > 4 && !string.IsNullOrEmpty(item[0])) {
                    DataRow rec = dt.NewRow();

                    rec["market"] = item[0].Trim();
                    rec["product_group"] = item[1].Trim();
                    rec["product_type"] = item[2].Trim();
                    rec["product_code"] = item[3].Trim();

                    rec["create_date"] = GeneralUtility.formatDate(item[4], format);

                    dt.Rows.Add(rec);
                }
            }

            return dt;
        }

        public int process() {
            MarketProductMappingQueries query = new MarketProductMappingQueries();
            DBProcess dataProcess = new DBProcess();

            FileManager fm_data = new FileManager();
            fm_data.openFile(this.processFile);
            if (fm_data.numRows <= 0) {
                return 0;
            }

            DataTable dt1 = parseFile(this.processFile);
            if (dt1 != null && dt1.Rows.Count > 0) {
                // Only the first row's create_date is read, and it serves for the whole file.
                DateTime date = (DateTime)dt1.Rows[0]["create_date"];
                if (date != null) {
                    var res = GeneralUtility.parseDateString(this.processFile, date);
                    string sMsg = "";
                    int count = 0;
                    IDBEngine dbEngine = ObjectRepository.getServerService(ServiceNames.DB_ENGINE) as IDBEngine;
                    // When parseDateString reports failure, nothing is deleted or inserted, count
                    // stays 0 and the log message says the file name was wrong.
                    if (res.success) {
                        // The delete runs before the inserts so that re-importing the same date
                        // does not leave duplicate rows; both stand or fall together.
                        dbEngine.executeNonQueryStatement("START TRANSACTION");
                        query.delete(res.settle_date, importInfo.get("interface_name"));

                        for (int i = 0; i < dt1.Rows.Count; i++) { // rows copied
                            MarketProductMappingRow mapping = new MarketProductMappingRow();
                            mapping.fromRow(dt1.Rows[i]);
                            // Every mapping is stamped with the profile's interface_name, the same
                            // key the delete used.
                            mapping["interface_name"] = importInfo.get("interface_name");
                            var ret = query.insert(mapping);
                            if (!ret.success) {
                                sMsg = $"{this.processFile} failed";
                            } else {
                                sMsg = $"{this.processFile} sucessfully";
                                count++;
                            }
                        }
                        // A failed insert keeps the mappings the delete removed.
                        if (count < dt1.Rows.Count) {
                            dbEngine.executeNonQueryStatement("ROLLBACK");
                            count = 0;
                            sMsg = $"{this.processFile} failed";
                        } else {
                            dbEngine.executeNonQueryStatement("COMMIT");
                        }
                    } else {
                        sMsg = "Filename was wrong";
                    }
                    if (double.TryParse(date.ToString("yyyyMMdd"), out _)) {
                        // parseASSTKMAP runs after the transaction has been committed or rolled
                        // back, and also when the file name check failed, so products are updated
                        // even when no mapping was stored.
                        parseASSTKMAP(dt1, this.processFile, date);
                    } else {
                        sMsg = "Mapping file wrong format";
                    }
                    // The logged message is the last one set: a format or file name failure,
                    // otherwise the transaction's outcome.
                    LogUtility.insertRunLog("Market Product Mapping", sMsg, "logStore");
                    dataProcess.commitTransaction();
                    return count;
                }

            }
            return 0;
        } // process

        /// <summary>
        /// Gives each mapped product (by product code) the product group of its mapping.
        /// </summary>
        public static void parseASSTKMAP(DataTable dt,string fileName, DateTime a_create_time) {
            IDBEngine dbEngine = ObjectRepository.getServerService(ServiceNames.DB_ENGINE) as IDBEngine;
            // Issues one UPDATE per table row, with the values bound as parameters; when several
            // rows share a product code, the group of the last such row is the one that remains.
            for (int i = 0; i < dt.Rows.Count; i++) {
                var param = dbEngine.createParameterList();
                param.Add(dbEngine.createParameter("product_group", dt.Rows[i]["product_group"]));
                param.Add(dbEngine.createParameter("product_code", dt.Rows[i]["product_code"]));
                dbEngine.executeNonQueryStatement("UPDATE product SET product_group = @product_group WHERE product_code = @product_code", param);
            }
        }
    }
}
