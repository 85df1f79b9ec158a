using System;
using GemBox.Spreadsheet;

namespace lib.util
{
    /// <summary>Gives the value to store for one cell of a sheet being imported (row and column from 0).</summary>
    public delegate object HandleImportExcelDataCell(int a_row, int a_column, object a_value);

    /// <summary>How InterfaceWorkerBase.importExcelByRange reads a sheet into a table.</summary>
    public class ImportExcelUploadSetting
    {
        public int ignoreRows;
        public int maxRows;
        public int maxColumns;
        public Type defaultExcelType;
        public EventHandler<ExtractDataDelegateEventArgs> errorExcelDelegate;
        public HandleImportExcelDataCell handleExcelDataCell;
    }
}
