using System;
using System.Text;

namespace lib.util
{
    /// <summary>String helpers for the interface files.</summary>
    public static class StringUtils
    {
        /// <summary>
        /// The text cut at every occurrence of the separator (which may be longer than one
        /// character); empty pieces are kept, so "a;;b" gives "a", "", "b". A null text gives none.
        /// </summary>
        public static string[] split(string a_text, string a_separator)
        {
            if (a_text == null)
            {
                return new string[0];
            }
            if (string.IsNullOrEmpty(a_separator))
            {
                return new string[] { a_text };
            }
            return a_text.Split(new string[] { a_separator }, StringSplitOptions.None);
        }

        /// <summary>
        /// The spreadsheet column name of a zero-based column index: 0 is "A", 25 "Z", 26 "AA".
        /// CSVUtil names the columns of a file without header or definition the same way.
        /// </summary>
        public static string numberToColumnString(int a_index)
        {
            if (a_index < 0)
            {
                throw new ArgumentOutOfRangeException("a_index", a_index, "a column index starts at 0");
            }
            StringBuilder l_name = new StringBuilder();
            int l_rest = a_index + 1;
            while (l_rest > 0)
            {
                int l_digit = (l_rest - 1) % 26;
                l_name.Insert(0, (char)('A' + l_digit));
                l_rest = (l_rest - 1) / 26;
            }
            return l_name.ToString();
        }
    }
}
