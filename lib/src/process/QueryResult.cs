namespace lib.process
{
    /// <summary>What a statement of the queries classes came to: whether it worked and how many rows.</summary>
    public class QueryResult
    {
        public bool success { get; set; }
        public int numRows { get; set; }
    }
}
