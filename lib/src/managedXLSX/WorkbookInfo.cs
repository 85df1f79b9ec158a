namespace lib.managedXLSX
{
    /// <summary>What an XlsxFile's workbook holds: its number of sheets.</summary>
    public class WorkbookInfo
    {
        public WorkbookInfo(int a_sheetCount)
        {
            SheetCount = a_sheetCount;
        }

        public int SheetCount { get; private set; }
    }
}
