namespace lib.managedXLSX
{
    /// <summary>The extent of a worksheet: its last row (1-based; 0 for an empty sheet).</summary>
    public class WorksheetDimension
    {
        public WorksheetDimension(int a_endRow)
        {
            EndRow = a_endRow;
        }

        public int EndRow { get; private set; }
    }
}
