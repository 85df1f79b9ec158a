using System;
using lib.info;

namespace lib.exception
{
    /// <summary>
    /// An error to show the user: the message of a_msgKey (ClientInfo.msg) with {0} filled by a_arg.
    /// An a_arg that starts with "=" is shown as written after it; any other is itself a message key.
    /// </summary>
    public class AppException : Exception
    {
        public AppException(string a_msgKey, string a_arg) : base(format(a_msgKey, a_arg))
        {
        }

        private static string format(string a_msgKey, string a_arg)
        {
            string l_arg = a_arg != null && a_arg.StartsWith("=") ? a_arg.Substring(1) : ClientInfo.msg(a_arg);
            return string.Format(ClientInfo.msg(a_msgKey), l_arg);
        }
    }
}
