/*
 * Fixed code strings shared by the upload jobs. Being const, each value is copied into the code
 * that uses it when that code is compiled, so a change here reaches callers only when they are
 * rebuilt.
 */
namespace lib.common
{
    /// <summary>Fixed codes of the uploads: custodians, channels, countries, flags and the GARDENOR parties.</summary>
    public static class GeneralMapping
    {
        public const string GARDENOR_AFFILIATION_CODE = "GARDENOR";
        public const string GARDENOR_CLIENT = "GARDENOR";
        public const string GARDENOR_BROKER = "GARDENOR";
        public const string MELBETRA_CODE = "MELBETRA";
        public const string VIC_CODE = "VIC";
        public const string CACC_CODE = "CACC";
        public const string BOS_CODE = "BOS";
        public const string HK_CODE = "HK";
        public const string FLAG_N = "N";
        public const string POSITION_CAT_QUANTITY = "QUANTITY";
    }
}
