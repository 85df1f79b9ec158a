namespace lib.data
{
    /// <summary>Names of the database packages and procedures that the jobs call.</summary>
    public static class StoreProc
    {
        public const string PKG_FO_DDA_MATCH = "PKG_FO_DDA_MATCH";
        public const string P_CBBC_RESULT_CB = "P_CBBC_RESULT_CB";
        public const string P_PROCESS_LH_UPLOAD = "P_PROCESS_LH_UPLOAD";
    }
}
