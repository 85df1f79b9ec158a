/*
 * readExcelFile reads a sheet in two passes. readRows turns every non-blank row into an array of
 * typed values through cellValue. Then readExcelFile names the columns, has columnType pick each
 * column's type over the data rows, and copies the values in. FileManager also uses readRows and
 * cellText for its workbook rows, so changes to either one reach both readers. The instance holds
 * only its three settings, and Path must be set before readExcelFile.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using NPOI.SS.UserModel;

namespace lib.common
{
    /// <summary>
    /// Reads one sheet of an Excel workbook (xls or xlsx, through NPOI) into a DataTable: the
    /// named sheet, or the first one when no name is given. With HasHeader (the default) the first
    /// non-blank row gives the column names; a blank or missing name is "F1", "F2"... by position.
    /// Blank rows are left out. A column whose values are all numbers is a double column, all
    /// dates a DateTime column, all TRUE/FALSE a bool column; any other column is a string column.
    /// </summary>
    public class SpreadsheetReader
    {
        public string Path { get; set; }
        public bool HasHeader { get; set; } = true;
        /// <summary>
        /// A trailing '$' is dropped before lookup, so "Sheet1$" and "Sheet1" find the same sheet;
        /// null or empty means the first sheet.
        /// </summary>
        public string sheetName { get; set; }

        public DataTable readExcelFile()
        {
            string l_sheet;
            List<object[]> l_rows = readRows(Path, sheetName, out l_sheet);
            DataTable l_table = new DataTable(l_sheet);
            // The header is the first non-blank row, because readRows has already dropped the
            // blank ones; with no rows at all there is no header, and the data starts at 0.
            object[] l_header = HasHeader && l_rows.Count > 0 ? l_rows[0] : new object[0];
            int l_first = HasHeader && l_rows.Count > 0 ? 1 : 0;
            // Rows end at their last used cell, so the widest row sets the column count.
            int l_width = 0;
            foreach (object[] l_row in l_rows)
            {
                l_width = Math.Max(l_width, l_row.Length);
            }
            for (int c = 0; c < l_width; c++)
            {
                string l_name = c < l_header.Length ? cellText(l_header[c]).Trim() : "";
                string l_base = l_name.Length == 0 ? "F" : l_name;
                // A blank name at index 2 becomes "F3"; a second "Amount" at index 4 becomes
                // "Amount5", or "Amount6" if that is taken too.
                for (int i = c + 1; l_name.Length == 0 || l_table.Columns.Contains(l_name); i++)
                {
                    l_name = l_base + i.ToString(CultureInfo.InvariantCulture);
                }
                l_table.Columns.Add(l_name, columnType(l_rows, l_first, c));
            }
            for (int r = l_first; r < l_rows.Count; r++)
            {
                DataRow l_row = l_table.NewRow();
                // Cells past a short row's end stay DBNull.
                for (int c = 0; c < l_rows[r].Length; c++)
                {
                    object l_value = l_rows[r][c];
                    if (l_value != null)
                    {
                        // A string column holding the double 5 and the text "abc" stores "5" and
                        // "abc"; a typed column takes the raw value, which fits because columnType
                        // picks a type only when every non-null value shares it.
                        l_row[c] = l_table.Columns[c].DataType == typeof(string) ? cellText(l_value) : l_value;
                    }
                }
                l_table.Rows.Add(l_row);
            }
            return l_table;
        }

        private static Type columnType(List<object[]> a_rows, int a_first, int a_column)
        {
            // Null cells are skipped, so an all-empty column becomes a string column.
            Type l_type = null;
            for (int r = a_first; r < a_rows.Count; r++)
            {
                object l_value = a_column < a_rows[r].Length ? a_rows[r][a_column] : null;
                if (l_value == null)
                {
                    continue;
                }
                if (l_type == null)
                {
                    l_type = l_value.GetType();
                }
                else if (l_type != l_value.GetType())
                {
                    // Once two types differ, the rest of the column need not be scanned.
                    return typeof(string);
                }
            }
            return l_type ?? typeof(string);
        }

        /// <summary>
        /// The non-blank rows of the sheet as cell values (string, double, DateTime, bool, or null
        /// for an empty cell), from the sheet's first used column; a_sheet is the sheet's name.
        /// </summary>
        internal static List<object[]> readRows(string a_path, string a_sheetName, out string a_sheet)
        {
            List<object[]> l_rows = new List<object[]>();
            // FileShare.ReadWrite lets the file be read while another program has it open for
            // writing.
            using (FileStream l_file = new FileStream(a_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // WorkbookFactory tells xls from xlsx by the content, not by the extension.
                IWorkbook l_workbook = WorkbookFactory.Create(l_file);
                ISheet l_sheet;
                if (string.IsNullOrEmpty(a_sheetName))
                {
                    if (l_workbook.NumberOfSheets == 0)
                    {
                        throw new ArgumentException("the workbook has no sheet: " + a_path);
                    }
                    l_sheet = l_workbook.GetSheetAt(0);
                }
                else
                {
                    l_sheet = l_workbook.GetSheet(a_sheetName.TrimEnd('$'));
                    if (l_sheet == null)
                    {
                        throw new ArgumentException("the workbook has no sheet \"" + a_sheetName + "\": " + a_path);
                    }
                }
                a_sheet = l_sheet.SheetName;
                // This is the leftmost non-null cell over all kept rows; if no row is kept it
                // stays int.MaxValue, and the trim loop doesn't run because the list is empty.
                int l_firstColumn = int.MaxValue;
                for (int r = l_sheet.FirstRowNum; r <= l_sheet.LastRowNum; r++)
                {
                    IRow l_row = l_sheet.GetRow(r);
                    if (l_row == null || l_row.LastCellNum <= 0)
                    {
                        continue;
                    }
                    // The array is indexed by absolute column and sized one past the last cell, so
                    // cells before FirstCellNum stay null.
                    object[] l_values = new object[l_row.LastCellNum];
                    bool l_blank = true;
                    for (int c = Math.Max((int)l_row.FirstCellNum, 0); c < l_row.LastCellNum; c++)
                    {
                        l_values[c] = cellValue(l_row.GetCell(c));
                        if (l_values[c] != null)
                        {
                            l_blank = false;
                            l_firstColumn = Math.Min(l_firstColumn, c);
                        }
                    }
                    if (!l_blank)
                    {
                        l_rows.Add(l_values);
                    }
                }
                // Every row is shifted by the same amount so columns stay aligned: with C as the
                // first used column, a five-cell row becomes three cells starting at C.
                for (int i = 0; i < l_rows.Count && l_firstColumn > 0; i++)
                {
                    object[] l_values = new object[l_rows[i].Length - l_firstColumn];
                    Array.Copy(l_rows[i], l_firstColumn, l_values, 0, l_values.Length);
                    l_rows[i] = l_values;
                }
            }
            return l_rows;
        }

        private static object cellValue(ICell a_cell)
        {
            if (a_cell == null)
            {
                return null;
            }
            // A formula cell gives its cached result; nothing is recalculated.
            CellType l_type = a_cell.CellType == CellType.Formula ? a_cell.CachedFormulaResultType : a_cell.CellType;
            switch (l_type)
            {
                case CellType.Numeric:
                    // Dates are numeric cells with a date format, converted with the workbook's
                    // 1904 setting.
                    if (DateUtil.IsCellDateFormatted(a_cell))
                    {
                        return DateUtil.GetJavaDate(a_cell.NumericCellValue, a_cell.Sheet.Workbook.IsDate1904());
                    }
                    return a_cell.NumericCellValue;
                case CellType.String:
                    string l_text = a_cell.StringCellValue;
                    // Empty text counts as no value, so a row of empty strings is dropped as
                    // blank.
                    return string.IsNullOrEmpty(l_text) ? null : l_text;
                case CellType.Boolean:
                    return a_cell.BooleanCellValue;
                case CellType.Error:
                    // An error cell becomes its error text, such as "#DIV/0!".
                    return FormulaError.ForInt(a_cell.ErrorCellValue).String;
                default:
                    return null;
            }
        }

        /// <summary>A cell value as text: numbers and dates in the invariant culture, empty for none.</summary>
        internal static string cellText(object a_value)
        {
            if (a_value == null || a_value == DBNull.Value)
            {
                return "";
            }
            if (a_value is double l_number)
            {
                // Fifteen significant digits hide binary noise: 0.30000000000000004 gives "0.3".
                return l_number.ToString("G15", CultureInfo.InvariantCulture);
            }
            if (a_value is DateTime l_date)
            {
                // A date at midnight is written without its time.
                return l_date.TimeOfDay == TimeSpan.Zero
                    ? l_date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                    : l_date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            if (a_value is bool l_flag)
            {
                return l_flag ? "TRUE" : "FALSE";
            }
            return a_value.ToString();
        }
    }
}
