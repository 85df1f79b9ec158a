using System;
using System.Configuration;
using System.Globalization;
using System.Text.RegularExpressions;

namespace lib.common
{
    /// <summary>Date parsing of file values and names, and the firm's own BIC.</summary>
    public static class GeneralUtility
    {
        /// <summary>The date a_value written in a_format (invariant culture).</summary>
        public static DateTime formatDate(string a_value, string a_format)
        {
            return DateTime.ParseExact(a_value.Trim(), a_format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The date (yyyyMMdd) found in a file name; success is false, and settle_date
        /// DateTime.MaxValue, when the name holds none.
        /// </summary>
        public static (bool success, DateTime settle_date) parseDateString(string a_text)
        {
            return parseDateString(a_text, DateTime.MaxValue);
        }

        /// <summary>The date (yyyyMMdd) found in a file name; success is false, and settle_date a_default, when the name holds none.</summary>
        public static (bool success, DateTime settle_date) parseDateString(string a_text, DateTime a_default)
        {
            foreach (Match l_match in Regex.Matches(a_text ?? "", @"(?<!\d)\d{8}(?!\d)"))
            {
                if (DateTime.TryParseExact(l_match.Value, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime l_date))
                {
                    return (true, l_date);
                }
            }
            return (false, a_default);
        }

        /// <summary>The firm's own BIC: the program's .config setting MyBIC ("" when it is not set).</summary>
        public static string GetMyBIC()
        {
            return ConfigurationManager.AppSettings["MyBIC"] ?? "";
        }
    }
}
