using lib.service;

namespace lib.util
{
    /// <summary>Helpers of the Vision uploads: sequence numbers and blank checks.</summary>
    public static class VisionUtil
    {
        /// <summary>The next number of the database sequence a_sequence, after a_prefix.</summary>
        public static string getNextSeqNumber(IDBEngine a_engine, string a_sequence, string a_prefix)
        {
            return a_prefix + a_engine.getCurrentSeq(a_sequence, 0);
        }

        /// <summary>True when a_value is null, empty or only spaces.</summary>
        public static bool isNull(string a_value)
        {
            return string.IsNullOrWhiteSpace(a_value);
        }
    }
}
