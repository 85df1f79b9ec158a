namespace lib.util
{
    /// <summary>
    /// The ways a fixed-width field is filled out to its length, as the formatting procedures
    /// take them (the "pad_char" argument of PKG_FO_DDA_MATCH): i_fill_left pads on the left, so
    /// the text stands to the right.
    /// </summary>
    public static class StringFormatter
    {
        public const int i_fill_left = 1;
    }
}
