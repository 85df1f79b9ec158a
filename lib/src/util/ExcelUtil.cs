using System.Data;
using System.IO;
using lib.common;

namespace lib.util
{
    /// <summary>Reading Excel workbooks (xls or xlsx) into DataTables.</summary>
    public static class ExcelUtil
    {
        /// <summary>
        /// Reads the first sheet of the workbook, its first row giving the column names, as
        /// SpreadsheetReader does. A table without columns becomes the sheet's table; the rows of
        /// the sheet are added to a table that has columns (a column it lacks is added). With
        /// updateReadOnlyExcel a read-only file is made writable first. Returns the number of rows
        /// read.
        /// </summary>
        public static int readFirstSheetExcelFile(ref DataTable a_table, string a_path, bool updateReadOnlyExcel)
        {
            if (updateReadOnlyExcel)
            {
                FileInfo l_info = new FileInfo(a_path);
                if (l_info.Exists && l_info.IsReadOnly)
                {
                    l_info.IsReadOnly = false;
                }
            }
            DataTable l_sheet = new SpreadsheetReader() { Path = a_path, HasHeader = true }.readExcelFile();
            if (a_table == null || a_table.Columns.Count == 0)
            {
                if (a_table != null && a_table.TableName.Length > 0)
                {
                    l_sheet.TableName = a_table.TableName;
                }
                a_table = l_sheet;
            }
            else
            {
                a_table.Merge(l_sheet, false, MissingSchemaAction.Add);
            }
            return l_sheet.Rows.Count;
        }
    }
}
