using System;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace lib.util
{
    /// <summary>
    /// Writes a DataTable as an Excel workbook (NPOI): one sheet, the column names in bold on the
    /// first row, then one row a table row. Numbers are number cells, dates date cells
    /// ("yyyy-mm-dd", with the time when there is one), booleans TRUE/FALSE; a null is an empty
    /// cell; anything else is text.
    /// </summary>
    public class ExcelExportUtil
    {
        private string l_sheetName = "Sheet1";

        /// <summary>The sheet's name (made safe for Excel: at most 31 characters, no []:*?/\).</summary>
        public void setSheetName(string a_sheetName)
        {
            l_sheetName = string.IsNullOrEmpty(a_sheetName) ? "Sheet1" : a_sheetName;
        }

        /// <summary>
        /// The table as an xlsx workbook, in a stream at position 0. a_formatFile is the same
        /// workbook without the table's rows: the sheet, its header row and column formats.
        /// </summary>
        public MemoryStream generateStreamFromTable(DataTable a_table, out MemoryStream a_formatFile)
        {
            a_formatFile = toStream(createWorkbook(a_table, l_sheetName, false, false));
            return toStream(createWorkbook(a_table, l_sheetName, false, true));
        }

        /// <summary>
        /// Writes the table to a_filePath: an xls workbook when the path ends in ".xls", otherwise
        /// xlsx. The sheet is named after a_fileName (the file's name without extension).
        /// </summary>
        public static void exportExcelFile(DataTable a_table, string a_filePath, string a_fileName)
        {
            bool l_xls = string.Equals(Path.GetExtension(a_filePath), ".xls", StringComparison.OrdinalIgnoreCase);
            MemoryStream l_stream = toStream(createWorkbook(a_table, a_fileName, l_xls, true));
            File.WriteAllBytes(a_filePath, l_stream.ToArray());
        }

        private static IWorkbook createWorkbook(DataTable a_table, string a_sheetName, bool a_xls, bool a_withRows)
        {
            IWorkbook l_book = a_xls ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            ISheet l_sheet = l_book.CreateSheet(WorkbookUtil.CreateSafeSheetName(string.IsNullOrEmpty(a_sheetName) ? "Sheet1" : a_sheetName));
            if (a_table == null)
            {
                return l_book;
            }
            IFont l_bold = l_book.CreateFont();
            l_bold.IsBold = true;
            ICellStyle l_headerStyle = l_book.CreateCellStyle();
            l_headerStyle.SetFont(l_bold);
            IDataFormat l_formats = l_book.CreateDataFormat();
            ICellStyle l_dateStyle = l_book.CreateCellStyle();
            l_dateStyle.DataFormat = l_formats.GetFormat("yyyy-mm-dd");
            ICellStyle l_dateTimeStyle = l_book.CreateCellStyle();
            l_dateTimeStyle.DataFormat = l_formats.GetFormat("yyyy-mm-dd hh:mm:ss");

            IRow l_header = l_sheet.CreateRow(0);
            for (int c = 0; c < a_table.Columns.Count; c++)
            {
                ICell l_cell = l_header.CreateCell(c);
                l_cell.SetCellValue(a_table.Columns[c].ColumnName);
                l_cell.CellStyle = l_headerStyle;
                if (a_table.Columns[c].DataType == typeof(DateTime))
                {
                    l_sheet.SetDefaultColumnStyle(c, l_dateStyle);
                }
            }
            if (!a_withRows)
            {
                return l_book;
            }
            for (int r = 0; r < a_table.Rows.Count; r++)
            {
                IRow l_row = l_sheet.CreateRow(r + 1);
                for (int c = 0; c < a_table.Columns.Count; c++)
                {
                    object l_value = a_table.Rows[r][c];
                    if (l_value == null || l_value == DBNull.Value)
                    {
                        continue;
                    }
                    ICell l_cell = l_row.CreateCell(c);
                    if (l_value is DateTime l_date)
                    {
                        l_cell.SetCellValue(l_date);
                        l_cell.CellStyle = l_date.TimeOfDay == TimeSpan.Zero ? l_dateStyle : l_dateTimeStyle;
                    }
                    else if (l_value is bool l_flag)
                    {
                        l_cell.SetCellValue(l_flag);
                    }
                    else if (l_value is byte || l_value is sbyte || l_value is short || l_value is ushort || l_value is int
                        || l_value is uint || l_value is long || l_value is ulong || l_value is float || l_value is double || l_value is decimal)
                    {
                        l_cell.SetCellValue(Convert.ToDouble(l_value));
                    }
                    else
                    {
                        l_cell.SetCellValue(l_value.ToString());
                    }
                }
            }
            return l_book;
        }

        private static MemoryStream toStream(IWorkbook a_book)
        {
            byte[] l_bytes;
            using (MemoryStream l_out = new MemoryStream())
            {
                a_book.Write(l_out);
                l_bytes = l_out.ToArray();
            }
            MemoryStream l_stream = new MemoryStream();
            l_stream.Write(l_bytes, 0, l_bytes.Length);
            l_stream.Position = 0;
            return l_stream;
        }
    }
}
