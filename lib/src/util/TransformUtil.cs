namespace lib.util
{
    /// <summary>Conversions of file values into the form the upload tables store.</summary>
    public static class TransformUtil
    {
        /// <summary>
        /// The date a_value, written in a_format, as yyyyMMdd. a_format is case-blind, m being the
        /// month ("ddmmmyyyy" reads "05JAN2024"); a blank or unreadable value comes back as it is.
        /// </summary>
        public static string convertAnyDateTimeFormat(string a_value, string a_format)
        {
            string l_format = a_format.ToLowerInvariant().Replace("mmm", "MMM").Replace("mm", "MM");
            return TransUtil.convertAnyDateTimeFormat(a_value, l_format, "yyyyMMdd");
        }
    }
}
