/*
 * Loads a fixed-width matching file and then runs the database matching. initSetting takes the
 * first table of the profile's comma-separated upload_table_name and reads its column layout from
 * an empty query. processFile cuts each non-blank line into fields by the profile's widths, adds
 * the fields as rows of that table and bulk copies them. processDDAUploadCancelTxt then calls a
 * matching function in the database package, records the action user, a sequence and the database
 * time, and finally runs the upload procedure.
 */
using lib.data;
using lib.info;
using lib.service;
using lib.util;
using lib.reference;
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;

namespace lib.interfaceFile {
    public class UploadBOCEddaMatching : InterfaceWorkerBase {
        FormulaCalcCommon calc;

        int l_excel_header_row;
        int l_remove_row;
        int l_start_row;
        bool l_remove_first_row;

        string l_file_type;
        int l_csv_delimiter;

        System.Text.Encoding l_encoding;

        //csv file parse mode
        bool l_parse_csv_instead_of_gembox;

        string[] l_upload_tables;

        string l_user;
        string l_seq;
        DateTime l_time;

        DataTable l_dest_table;
        DataSet l_dest_dataset;

        private void initSetting(ParameterRow a_importInfo) {
            this.calc = new FormulaCalcCommon();
            this.l_upload_tables = a_importInfo.upload_table_name.Split(',');
            // WHERE 1 = 0 returns only the columns and no rows, so the rows added later take on
            // the table's column types.
            this.l_dest_table = dbEngine.qeryDataTable("SELECT * FROM " + this.l_upload_tables[0] + " WHERE 1 = 0");
        }

        /// <summary>
        /// Loads the fixed-width file (its fields' widths, separated by ',', are the profile's
        /// column_defination) into the upload table, then runs the matching on it.
        /// </summary>
        public override void processFile(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            initSetting(a_importInfo);
            // A non-numeric width makes int.Parse throw before any line is read.
            int[] l_widths = a_importInfo.column_defination.Split(',').Select(int.Parse).ToArray();
            foreach (String l_line in System.IO.File.ReadAllLines(a_file)) {
                if (l_line.Trim().Length > 0) {
                    // If there are more widths than table columns, Rows.Add throws; if there are
                    // fewer, the remaining columns keep their defaults.
                    this.l_dest_table.Rows.Add(splitFixedWidth(l_line, false, l_widths));
                }
            }
            dbEngine.bulkCopyData(this.l_dest_table, this.l_upload_tables[0]);
            // This runs only after the bulk copy, so the database steps see this file's rows.
            processDDAUploadCancelTxt(a_file, a_sysdate, a_importInfo);
        }


        /// <summary>
        /// processDDAUploadCancelTxt
        /// </summary>
        /// <param name="a_file"></param>
        /// <param name="a_sysdate"></param>
        /// <param name="a_importInfo"></param>
        public void processDDAUploadCancelTxt(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            var headers = new String[] {
                "upload_table",
                "out_format",
                "field_order",
                "data_type",
                "pad_char",
                "pad_length",
                "upload_source",
                "report_type"
            };

            /* exceute funsction and write result to parent DataTable */
            /* P_CBBC_RESULT_CB version include held entitlement */
            var l_DT = this.calc.execFunceWithOneTableReturn(StoreProc.PKG_FO_DDA_MATCH, StoreProc.P_CBBC_RESULT_CB,
                "cur_result", headers,
                "upload_cbbc_result_cb", "A", "1", "2", StringFormatter.i_fill_left, "20", Setting.Uploading, Report.ReportType.IC_LH_CB);
            Console.WriteLine("row count:{0}", l_DT.Rows.Count);

            this.l_user = this.report.getActionUser();
            this.l_seq = this.report.get_seq();
            this.l_time = (DateTime)this.calc.getDBEngine().getScalar("SELECT SYSDATE FROM DUAL");

            this.calc.execProcedure(StoreProc.PKG_FO_DDA_MATCH, StoreProc.P_PROCESS_LH_UPLOAD);
        }

        public string[] splitFixedWidth(string original, bool spaceBetweenItems, int[] widths) {
            string[] l_items = new string[widths.Length];
            int l_pos = 0;
            for (int i = 0; i < widths.Length; i++) {
                // For example, widths {3, 5} on "AB12345X" give "AB1" and "2345X". On "AB" they
                // give "AB" and "", because a field that starts past the end of the line is empty.
                l_items[i] = l_pos >= original.Length ? "" : original.Substring(l_pos, Math.Min(widths[i], original.Length - l_pos)).Trim();
                // When spaceBetweenItems is true, one character after each field is skipped.
                l_pos += widths[i] + (spaceBetweenItems ? 1 : 0);
            }
            return l_items;
        }
    }
}
