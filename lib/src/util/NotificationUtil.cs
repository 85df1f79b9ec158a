namespace lib.util
{
    /// <summary>Notifications of the jobs: each is one line of the program's log, under its message code.</summary>
    public static class NotificationUtil
    {
        /// <summary>Logs the message a_key with its parameters and text, and the user and file when given.</summary>
        public static void addLogKey(string a_key, string[] a_params, string a_text, string a_user = null, string a_file = null)
        {
            Logger.logInfo(line(a_key, a_params, a_text, a_user, a_file));
        }

        /// <summary>Logs the message a_code with its parameters and text, and the user and file when given.</summary>
        public static void addLogParams(string a_code, string[] a_params, string a_text, string a_user = null, string a_file = null)
        {
            Logger.logInfo(line(a_code, a_params, a_text, a_user, a_file));
        }

        /// <summary>Logs the error a_code with its parameters and text.</summary>
        public static void addErrorParams(string a_code, string[] a_params, string a_text)
        {
            Logger.logError(line(a_code, a_params, a_text, null, null));
        }

        private static string line(string a_code, string[] a_params, string a_text, string a_user, string a_file)
        {
            string l_line = a_code + " [" + string.Join(", ", a_params ?? new string[0]) + "] " + a_text;
            if (!string.IsNullOrEmpty(a_user))
            {
                l_line += " user=" + a_user;
            }
            if (!string.IsNullOrEmpty(a_file))
            {
                l_line += " file=" + a_file;
            }
            return l_line;
        }
    }
}
