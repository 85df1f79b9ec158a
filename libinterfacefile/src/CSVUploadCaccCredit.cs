/*
 * Loads a delimited file into the profile's upload table. CSVUtil reads the file into a table
 * shaped by the profile's column definition. Each blank or whitespace cell becomes a database
 * null, and every row is stamped with the uploading user and the current time. The rows then go in
 * one bulk copy. processFile takes the user from the LIB_user_name environment setting, and
 * process returns the bulk copy's result.
 */
using System;
using System.Data;
using GemBox.Spreadsheet;
using lib.data;
using lib.service;
using lib.util;

namespace lib.interfaceFile {
    public class CSVUploadCaccCredit : InterfaceWorkerBase {
        public override void processFile(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            process(a_file, a_sysdate, a_importInfo, dbEngine.getEnv("LIB_user_name"));
        }

        public int process(String a_file, DateTime a_sysdate, ParameterRow a_importInfo, string a_user) {
            CSVUtil l_csv = new CSVUtil();
            l_csv.setColumnSeperator(a_importInfo.column_seperator);
            l_csv.setStrText(a_importInfo.text_identifier);
            l_csv.setHeaderLine(a_importInfo.header_line);
            l_csv.colDefinition = a_importInfo.column_defination;
            l_csv.import_file = a_file;
            l_csv.import_table = a_importInfo.upload_table_name;
            DataTable l_table = l_csv.createColDefinationTable();
            l_csv.importToTable(l_table);
            // These columns are added after the import, so the file's fields map only to the
            // column definition.
            l_table.Columns.Add("create_by");
            l_table.Columns.Add("create_time");
            foreach (DataRow l_row in l_table.Rows) {
                foreach (DataColumn l_col in l_table.Columns) {
                    // The stamp columns are still empty at this point, so they become null here as
                    // well, and are then overwritten just below.
                    l_row[l_col] = formatEmptyStringAsNullObject(l_row[l_col] as string);
                }
                l_row["create_by"] = a_user;
                l_row["create_time"] = prepareDateTime(DateTime.Now);
            }
            return dbEngine.bulkCopyData(l_table, a_importInfo.upload_table_name);
        }

        /// <summary>
        /// Convert DateTime into format suitable to be inserted into DB (e.g., MySQL)
        /// </summary>
        /// <param name="inputDateTime"></param>
        /// <returns></returns>
        private object prepareDateTime(DateTime inputDateTime) {
            // Uses a 24-hour clock with invariant culture, so 2:30 PM is written as 14:30:00
            // whatever the thread culture is.
            return inputDateTime.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }

        private object formatEmptyStringAsNullObject(string input) {
            return String.IsNullOrWhiteSpace(input) ? (object)DBNull.Value : input;
        }
    }
}
