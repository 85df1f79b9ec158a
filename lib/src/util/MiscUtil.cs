using System;

namespace lib.util
{
    /// <summary>Small value helpers.</summary>
    public static class MiscUtil
    {
        /// <summary>a_value, or a_default when a_value is null or DBNull (SQL's NVL).</summary>
        public static object nvl(object a_value, object a_default)
        {
            return a_value == null || a_value == DBNull.Value ? a_default : a_value;
        }
    }
}
