namespace lib.reference
{
    /// <summary>Reference codes of the reports; ReportType names each report.</summary>
    public static class Report
    {
        public static class ReportType
        {
            public const string IC_LH_CB = "IC_LH_CB";
        }
    }
}
