/*
 * Copies the rows of a dBASE file into the profile's upload table, tagging each row with the
 * upload sequence, time, file name and user. It then runs the profile's calculation batch when one
 * is set. processFile calls initSetting first, because processDBF relies on the user, sequence,
 * time and decimal-column list that initSetting sets.
 */
using lib.data;
using lib.service;
using lib.util;
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using lib.reference;
using lib.info;

namespace lib.interfaceFile {
    /// <summary>
    /// Loads a DBF file over OleDb (stubs.OleDbDbf stands in for the provider) into the upload table
    /// named in the settings.
    /// </summary>
    public class UploadDBFInterface : InterfaceWorkerBase {
        FormulaCalcCommon calc = new FormulaCalcCommon();

        string l_upload_table_name;

        string l_user;
        string l_seq;
        string l_dbf_con_str;
        string l_sql;

        string l_decimal_cols;
        DateTime l_time;

        private void initSetting(ParameterRow a_importInfo) {
            l_upload_table_name = a_importInfo.upload_table_name;
            l_user = report.getActionUser();
            l_seq = report.get_seq();
            l_time = DateTime.Now;
            l_decimal_cols = a_importInfo.GetString("decimal_cols");
        }

        public override void processFile(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            initSetting(a_importInfo);
            processDBF(a_file, a_sysdate, a_importInfo);
        }

        public void processDBF(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            // The provider treats the file's folder as the database and the file name as a table.
            l_dbf_con_str = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.GetDirectoryName(Path.GetFullPath(a_file)) + ";Extended Properties=dBASE IV;";
            l_sql = "SELECT * FROM [" + Path.GetFileName(a_file) + "]";
            DataTable l_dbf = stubs.OleDbDbf.fill(l_dbf_con_str, l_sql);

            // Clone copies only the columns, so the listed decimal columns are retyped while the
            // table is still empty.
            DataTable l_upload = l_dbf.Clone();
            foreach (String l_col in l_decimal_cols.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                l_upload.Columns[l_col.Trim()].DataType = typeof(decimal);
            l_upload.Columns.Add("upload_seq").DefaultValue = l_seq;
            l_upload.Columns.Add("upload_time", typeof(DateTime)).DefaultValue = l_time;
            l_upload.Columns.Add("upload_file").DefaultValue = Path.GetFileName(a_file);
            l_upload.Columns.Add("upload_user").DefaultValue = l_user;
            // ItemArray holds only the file's columns, so the four appended columns take their
            // default values.
            foreach (DataRow l_row in l_dbf.Rows)
                l_upload.Rows.Add(l_row.ItemArray);
            dbEngine.bulkCopyData(l_upload, l_upload_table_name);
            if (!String.IsNullOrEmpty(a_importInfo.calc_batch))
                calc.runProc(a_sysdate, a_importInfo.calc_batch);
        }
    }
}
