namespace lib
{
    /// <summary>Text helpers of fixed-byte layouts.</summary>
    public static class Util
    {
        /// <summary>The bytes a_data takes in a double-byte code page (Big5): one a character below 0x80, two for any other.</summary>
        public static int getDataByteLength(string a_data)
        {
            if (a_data == null)
            {
                return 0;
            }
            int l_bytes = 0;
            foreach (char l_char in a_data)
            {
                l_bytes += l_char < 0x80 ? 1 : 2;
            }
            return l_bytes;
        }
    }
}
