namespace lib.info
{
    /// <summary>Sources a setting row can come from: Uploading marks one written by an upload.</summary>
    public static class Setting
    {
        public const string Uploading = "UPLOADING";
    }
}
