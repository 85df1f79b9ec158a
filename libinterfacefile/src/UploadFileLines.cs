/*
 * Stores a text file in the profile's upload table, one row per line, each with its line number.
 */
using lib.data;
using lib.service;
using lib.util;
using System;
using System.Data;
using System.IO;
using lib.reference;
using System.Windows.Forms;


namespace lib.interfaceFile {
    public class UploadFileLines : InterfaceWorkerBase {

        public override void processFile(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFileLines(a_file, a_sysdate, a_importInfo);
        }

        private void processFileLines(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            DataTable l_lines = new DataTable();
            l_lines.Columns.Add("line_no", typeof(int));
            l_lines.Columns.Add("line");
            foreach (String l_line in File.ReadAllLines(a_file))
                l_lines.Rows.Add(l_lines.Rows.Count + 1, l_line);
            dbEngine.bulkCopyData(l_lines, a_importInfo.upload_table_name);
        }
    }
}
