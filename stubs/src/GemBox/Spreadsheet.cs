// Stand-in for GemBox.Spreadsheet (not served): the members the jobs call, handed on to NPOI
// (xls through HSSF, xlsx through XSSF, chosen by the file's content).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.Formula.Eval;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace GemBox.Spreadsheet
{
    /// <summary>How a workbook file is opened. PreserveMakeCopy reads the file into memory, so the file is not held open.</summary>
    public enum XlsxOptions
    {
        None,
        PreserveMakeCopy
    }

    /// <summary>Raised by a reader for a cell whose value could not be taken: the cell's row, column and the error.</summary>
    public class ExtractDataDelegateEventArgs : EventArgs
    {
        public ExtractDataDelegateEventArgs(int a_row, int a_column, Exception a_exception)
        {
            Row = a_row;
            Column = a_column;
            Exception = a_exception;
        }

        public int Row { get; private set; }

        public int Column { get; private set; }

        public Exception Exception { get; private set; }
    }

    /// <summary>A workbook, loaded from a file.</summary>
    public class ExcelFile
    {
        private IWorkbook m_workbook;
        private ExcelWorksheetCollection m_worksheets = new ExcelWorksheetCollection(null);

        public ExcelWorksheetCollection Worksheets
        {
            get { return m_worksheets; }
        }

        /// <summary>Loads the workbook; an .xls file given here is read as one too.</summary>
        public void LoadXlsx(string a_fileName, XlsxOptions a_options)
        {
            byte[] l_bytes;
            // The whole file is copied to memory, so a file still open elsewhere can be read and is not kept open.
            using (FileStream l_file = new FileStream(a_fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (MemoryStream l_copy = new MemoryStream())
            {
                l_file.CopyTo(l_copy);
                l_bytes = l_copy.ToArray();
            }

            using (MemoryStream l_stream = new MemoryStream(l_bytes))
            {
                if (isOle2(l_bytes) || (!isZip(l_bytes) && string.Equals(Path.GetExtension(a_fileName), ".xls", StringComparison.OrdinalIgnoreCase)))
                {
                    m_workbook = new HSSFWorkbook(l_stream);
                }
                else
                {
                    m_workbook = new XSSFWorkbook(l_stream);
                }
            }
            m_worksheets = new ExcelWorksheetCollection(m_workbook);
        }

        /// <summary>
        /// Loads a delimited text as a workbook of one sheet, a row a line and a text cell a value
        /// (a value in double quotes may hold the separator; a doubled quote in it is one quote).
        /// </summary>
        public void LoadCsv(TextReader a_reader, char a_separator)
        {
            m_workbook = new XSSFWorkbook();
            ISheet l_sheet = m_workbook.CreateSheet("Sheet1");
            string l_line;
            for (int r = 0; (l_line = a_reader.ReadLine()) != null; r++)
            {
                IRow l_row = l_sheet.CreateRow(r);
                string[] l_values = System.Text.RegularExpressions.Regex.Split(l_line, System.Text.RegularExpressions.Regex.Escape(a_separator.ToString()) + "(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
                for (int c = 0; c < l_values.Length; c++)
                {
                    string l_value = l_values[c].Length > 1 && l_values[c].StartsWith("\"") && l_values[c].EndsWith("\"")
                        ? l_values[c].Substring(1, l_values[c].Length - 2).Replace("\"\"", "\"") : l_values[c];
                    if (l_value.Length > 0) l_row.CreateCell(c).SetCellValue(l_value);
                }
            }
            m_worksheets = new ExcelWorksheetCollection(m_workbook);
        }

        private static bool isOle2(byte[] a_bytes)
        {
            byte[] l_sig = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
            if (a_bytes.Length < l_sig.Length) return false;
            for (int i = 0; i < l_sig.Length; i++)
            {
                if (a_bytes[i] != l_sig[i]) return false;
            }
            return true;
        }

        private static bool isZip(byte[] a_bytes)
        {
            return a_bytes.Length >= 2 && a_bytes[0] == (byte)'P' && a_bytes[1] == (byte)'K';
        }
    }

    /// <summary>The sheets of a workbook, by position.</summary>
    public class ExcelWorksheetCollection : IEnumerable<ExcelWorksheet>
    {
        private readonly IWorkbook m_workbook;

        internal ExcelWorksheetCollection(IWorkbook a_workbook)
        {
            m_workbook = a_workbook;
        }

        public int Count
        {
            get { return m_workbook == null ? 0 : m_workbook.NumberOfSheets; }
        }

        public ExcelWorksheet this[int a_index]
        {
            get
            {
                if (a_index < 0 || a_index >= Count)
                {
                    throw new ArgumentOutOfRangeException("a_index", a_index, "No worksheet at this position.");
                }
                return new ExcelWorksheet(m_workbook.GetSheetAt(a_index));
            }
        }

        public IEnumerator<ExcelWorksheet> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ExcelWorksheet
    {
        private readonly ISheet m_sheet;

        internal ExcelWorksheet(ISheet a_sheet)
        {
            m_sheet = a_sheet;
        }

        public string Name
        {
            get { return m_sheet.SheetName; }
        }

        public ExcelRowCollection Rows
        {
            get { return new ExcelRowCollection(m_sheet); }
        }
    }

    /// <summary>The rows of a sheet from the first to the last one used; a row with nothing in it comes as an empty row.</summary>
    public class ExcelRowCollection : IEnumerable<ExcelRow>
    {
        private readonly ISheet m_sheet;

        internal ExcelRowCollection(ISheet a_sheet)
        {
            m_sheet = a_sheet;
        }

        public int Count
        {
            get { return m_sheet.PhysicalNumberOfRows == 0 ? 0 : m_sheet.LastRowNum + 1; }
        }

        public ExcelRow this[int a_index]
        {
            get { return new ExcelRow(m_sheet, a_index); }
        }

        public IEnumerator<ExcelRow> GetEnumerator()
        {
            int l_count = Count;
            for (int i = 0; i < l_count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ExcelRow
    {
        private readonly ISheet m_sheet;
        private readonly int m_index;

        internal ExcelRow(ISheet a_sheet, int a_index)
        {
            m_sheet = a_sheet;
            m_index = a_index;
        }

        public int RowIndex
        {
            get { return m_index; }
        }

        /// <summary>Any cell of the row by column index; a cell not in the file has no value.</summary>
        public ExcelCellCollection Cells
        {
            get { return new ExcelCellCollection(m_sheet.GetRow(m_index)); }
        }

        /// <summary>The cells from column 0 to the last one used in the row.</summary>
        public ExcelCellCollection AllocatedCells
        {
            get { return new ExcelCellCollection(m_sheet.GetRow(m_index)); }
        }
    }

    public class ExcelCellCollection : IEnumerable<ExcelCell>
    {
        private readonly IRow m_row;

        internal ExcelCellCollection(IRow a_row)
        {
            m_row = a_row;
        }

        public int Count
        {
            // NPOI's LastCellNum is one past the last used column, or -1 for a row with no cells.
            get { return m_row == null || m_row.LastCellNum < 0 ? 0 : m_row.LastCellNum; }
        }

        public ExcelCell this[int a_column]
        {
            get { return new ExcelCell(m_row == null ? null : m_row.GetCell(a_column), a_column); }
        }

        public IEnumerator<ExcelCell> GetEnumerator()
        {
            int l_count = Count;
            for (int i = 0; i < l_count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ExcelColumn
    {
        internal ExcelColumn(int a_index)
        {
            Index = a_index;
        }

        public int Index { get; private set; }
    }

    public class ExcelCell
    {
        private readonly ICell m_cell;
        private readonly int m_column;

        internal ExcelCell(ICell a_cell, int a_column)
        {
            m_cell = a_cell;
            m_column = a_column;
        }

        public ExcelColumn Column
        {
            get { return new ExcelColumn(m_column); }
        }

        /// <summary>
        /// The cell's value: a double for a number, a DateTime for a number in a date format, a string, a bool,
        /// the error text (e.g. "#N/A") for an error, and null for an empty cell. A formula gives its stored result.
        /// </summary>
        public object Value
        {
            get
            {
                if (m_cell == null) return null;
                CellType l_type = m_cell.CellType == CellType.Formula ? m_cell.CachedFormulaResultType : m_cell.CellType;
                switch (l_type)
                {
                    case CellType.Numeric:
                        double l_number = m_cell.NumericCellValue;
                        if (isDateFormatted(l_number))
                        {
                            return DateUtil.GetJavaDate(l_number, m_cell.Sheet.Workbook.IsDate1904());
                        }
                        return l_number;
                    case CellType.String:
                        return m_cell.StringCellValue;
                    case CellType.Boolean:
                        return m_cell.BooleanCellValue;
                    case CellType.Error:
                        return ErrorEval.GetText(m_cell.ErrorCellValue);
                    default:
                        return null;
                }
            }
        }

        private bool isDateFormatted(double a_number)
        {
            ICellStyle l_style = m_cell.CellStyle;
            if (l_style == null || !DateUtil.IsValidExcelDate(a_number)) return false;
            return DateUtil.IsADateFormat(l_style.DataFormat, l_style.GetDataFormatString());
        }
    }
}
