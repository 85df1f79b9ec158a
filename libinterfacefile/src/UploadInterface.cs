/*
 * Generic file upload: reads an Excel, CSV or text file into a DataTable of raw cells, names its
 * columns from a header row, drops leading and blank rows, adds configured constant columns, bulk
 * copies the result into each configured table, and can then run a calculation batch. processFile
 * is the entry point and starts with initSetting, because the readers and updateSelfDefinedValue
 * depend on the fields it fills. processTxt and processExcel leave their result in l_dest_table,
 * which processFile then reshapes in place. The fields hold one file's settings, so an instance
 * handles one file at a time.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using GemBox.Spreadsheet;
using lib.data;
using lib.service;
using lib.info;
using lib.util;
using static lib.data.EnumFunctions;
using static lib.util.ConnectServer;
using System.Windows.Forms;


namespace lib.interfaceFile
{
    public class UploadInterface : InterfaceWorkerBase
    {

        /// <summary>
        /// Runs the parameter row's calc_batch once the uploads are done.
        /// </summary>
        FormulaCalcCommon calc = new FormulaCalcCommon();

        // import settings, initialized in initSetting()
        int l_excel_header_row; // the row at which the column names reside.
        int l_remove_row; // how many lines to remove after the header row
        int l_start_row; // the first row upload should start.
        bool l_remove_first_row; // remove the first row of the file
        /// <summary>
        /// Upper-cased, so xls or Xlsx also take the Excel path; any other type takes the text
        /// path.
        /// </summary>
        string l_file_type;
        /// <summary>
        /// Held as an int and cast back to char where it is used.
        /// </summary>
        int l_csv_delimiter;
        Encoding l_encoding;
        /// <summary>
        /// Y selects the plain line-splitting reader for text files; otherwise text files also go
        /// through GemBox.
        /// </summary>
        bool l_parse_csv_instead_of_gembox;
        /// <summary>
        /// Every table named here receives the same rows.
        /// </summary>
        string[] l_upload_tables;
        string l_user;
        string l_seq;
        /// <summary>
        /// Taken once per file, so every row's datetime value is identical.
        /// </summary>
        DateTime l_time;
        DataTable l_dest_table;
        DataSet l_dest_dataset;

        void initSetting(ParameterRow a_importInfo)
        {
            // Only a missing (null) value falls back to a default here; any text given must be a
            // whole number or int.Parse throws. With the defaults (header row 1, remove_row 0,
            // start_row 0), data starts right after the header.
            l_excel_header_row = int.Parse(a_importInfo.get("excel_header_row") ?? "1");
            l_remove_row = int.Parse(a_importInfo.get("remove_row") ?? "0");
            l_start_row = int.Parse(a_importInfo.get("start_row") ?? "0");
            l_remove_first_row = a_importInfo.GetString("remove_first_row") == "Y";
            l_file_type = a_importInfo.GetString("file_type").ToUpper();
            l_csv_delimiter = get_csv_delimiter(a_importInfo.column_seperator);
            // Empty or missing means UTF-8; any other name goes to Encoding.GetEncoding, which
            // throws for a name it does not know.
            l_encoding = String.IsNullOrEmpty(a_importInfo.get("encoding")) ? Encoding.UTF8 : Encoding.GetEncoding(a_importInfo.get("encoding"));
            l_parse_csv_instead_of_gembox = a_importInfo.GetString("parse_csv_instead_of_gembox") == "Y";
            l_upload_tables = a_importInfo.upload_table_name.Split(',');
            l_user = report.getActionUser();
            l_seq = report.get_seq();
            l_time = DateTime.Now;
        }


        public override void processFile(String a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            initSetting(a_importInfo);
            if (l_file_type == "XLS" || l_file_type == "XLSX")
                processExcel(a_file, a_sysdate, a_importInfo);
            else
                processTxt(a_file, a_sysdate, a_importInfo);

            // l_dest_table holds the file's rows as read; its header row names the columns, the rows
            // from the first one to upload on are the data
            a_importInfo["filename"] = Path.GetFileName(a_file);
            // Taken before remove_first_row, so it holds the very first cell of the file; null
            // when the file has no rows.
            a_importInfo["A1C1"] = l_dest_table.Rows.Count > 0 ? l_dest_table.Rows[0][0] : null;
            // Removing it shifts every later row up, so excel_header_row and start_row count from
            // the row after it.
            if (l_remove_first_row && l_dest_table.Rows.Count > 0)
                l_dest_table.Rows.RemoveAt(0);
            // Blank header cells keep the default ColumnN name; two identical header texts make
            // the rename throw DuplicateNameException.
            if (l_excel_header_row > 0 && l_dest_table.Rows.Count >= l_excel_header_row)
            {
                DataRow l_header = l_dest_table.Rows[l_excel_header_row - 1];
                for (int i = 0; i < l_dest_table.Columns.Count; i++)
                    if (l_header[i].ToString().Trim() != "") l_dest_table.Columns[i].ColumnName = l_header[i].ToString().Trim();
            }
            // Drops every row above the first data row, which is the later of start_row and the
            // row after the header plus remove_row rows. Example: header 1, remove_row 0,
            // start_row 0 gives Max(0, 2) - 1 = 1, dropping just the header; header 2 with
            // remove_row 1 drops 3; start_row 5 drops 4. Min caps the count at the rows present,
            // so a short file ends up empty instead of throwing.
            for (int i = Math.Min(Math.Max(l_start_row, l_excel_header_row + l_remove_row + 1) - 1, l_dest_table.Rows.Count); i > 0; i--)
                l_dest_table.Rows.RemoveAt(0);
            // Select() returns a separate array, so rows can be removed while looping; a row
            // counts as blank when every cell, DBNull included, trims to empty text.
            foreach (DataRow l_row in l_dest_table.Select())
                if (l_row.ItemArray.All(v => v.ToString().Trim() == "")) l_dest_table.Rows.Remove(l_row);

            // self_defined_value: column=value type[:format], separated by ","
            foreach (String l_value in a_importInfo.GetString("self_defined_value").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Example: created_by=user,loaded_at=datetime:yyyyMMdd HH:mm adds created_by
                // holding the action user and loaded_at holding the import time as text. The type
                // is split on its first colon only, which keeps the colon inside HH:mm; a format
                // cannot contain a comma, since entries are split on commas first.
                String l_col = l_value.Split('=')[0].Trim();
                String[] l_type = l_value.Substring(l_value.IndexOf('=') + 1).Split(new[] { ':' }, 2);
                // A column missing from the file is added as object; an existing file column is
                // overwritten in every row.
                if (!l_dest_table.Columns.Contains(l_col)) l_dest_table.Columns.Add(l_col, typeof(object));
                foreach (DataRow l_row in l_dest_table.Rows)
                    updateSelfDefinedValue(l_row, l_col, l_type[0].Trim(), a_importInfo, l_type.Length > 1 ? l_type[1] : "");
            }
            // The same table goes to each configured table, with spaces around the commas trimmed.
            foreach (String l_table in l_upload_tables)
                dbEngine.bulkCopyData(l_dest_table, l_table.Trim());
            // Runs only after every bulk copy has returned.
            if (!String.IsNullOrEmpty(a_importInfo.calc_batch))
                calc.runProc(a_sysdate, a_importInfo.calc_batch);
        }


        public void processTxt(String a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            // Without the flag, text files go through GemBox's CSV loader instead.
            if (!l_parse_csv_instead_of_gembox)
            {
                processExcel(a_file, a_sysdate, a_importInfo);
                return;
            }
            l_dest_table = new DataTable();
            foreach (String l_line in File.ReadAllLines(a_file, l_encoding))
            {
                // String.Split has no quote handling; the table widens to its widest line, and
                // shorter lines leave their remaining cells DBNull. Every cell stays a string.
                String[] l_cells = l_line.Split((char)l_csv_delimiter);
                while (l_dest_table.Columns.Count < l_cells.Length) l_dest_table.Columns.Add("", typeof(object));
                l_dest_table.Rows.Add(l_cells);
            }
        }

        /// <summary>
        /// Reads only the first worksheet. Columns are added as rows need them, each cell lands at
        /// its sheet column index, and a null value is stored as DBNull. Values keep the types
        /// GemBox gives them, so numbers and dates are not turned into text here.
        /// </summary>
        public void processExcel(String a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            ExcelFile l_excel = new ExcelFile();
            if (l_file_type == "XLS" || l_file_type == "XLSX")
                l_excel.LoadXlsx(a_file, XlsxOptions.PreserveMakeCopy);
            else
                using (StreamReader l_reader = new StreamReader(a_file, l_encoding))
                    l_excel.LoadCsv(l_reader, (char)l_csv_delimiter);
            l_dest_table = new DataTable();
            foreach (ExcelRow l_row in l_excel.Worksheets[0].Rows)
            {
                while (l_dest_table.Columns.Count < l_row.AllocatedCells.Count) l_dest_table.Columns.Add("", typeof(object));
                DataRow l_dest_row = l_dest_table.NewRow();
                foreach (ExcelCell l_cell in l_row.AllocatedCells)
                    l_dest_row[l_cell.Column.Index] = l_cell.Value ?? DBNull.Value;
                l_dest_table.Rows.Add(l_dest_row);
            }
        }

        int get_csv_delimiter(String csv_delimiter)
        {
            // A blank setting gives a comma; the two characters backslash and t, or TAB in any
            // case, give a tab; anything else gives its first character, so ;; gives ;.
            if (String.IsNullOrEmpty(csv_delimiter))
                return ',';
            if (csv_delimiter == "\\t" || csv_delimiter.ToUpper() == "TAB")
                return '\t';
            return csv_delimiter[0];
        }

        String toJson(String column_name, String value)
        {
            return null;
        }

        /* update self defined value 
           parameter(a_value_type) :
           user:       current user
           seq:        import Sequence No
           filename:   import filename
           datetime:   import datetime
           A1C1:       column A1 of import excel
           
           */
        public virtual void updateSelfDefinedValue(DataRow a_dest_row, String a_col_name, String a_value_type, ParameterRow a_import_info, String a_format = "")
        {
            // Virtual, so a derived upload can add value types of its own; an unknown type leaves
            // l_value null and the cell is set to DBNull.
            object l_value = null;
            switch (a_value_type)
            {
                case "user": l_value = l_user; break;
                case "seq": l_value = l_seq; break;
                // Without a format the cell gets the DateTime itself; with one, it gets the text
                // from ToString(format).
                case "datetime": l_value = a_format == "" ? (object)l_time : l_time.ToString(a_format); break;
                case "filename":
                // Read back from the parameter row, where processFile stores them before calling
                // this method.
                case "A1C1": l_value = a_import_info[a_value_type]; break;
            }
            a_dest_row[a_col_name] = l_value ?? DBNull.Value;
        }
    } // end of UploadInterface
}
