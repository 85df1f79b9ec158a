using System;

namespace lib.util
{
    /// <summary>Program-wide values: NullDate stands for "no date".</summary>
    public static class AppUtil
    {
        public static readonly DateTime NullDate = DateTime.MinValue;
    }
}
