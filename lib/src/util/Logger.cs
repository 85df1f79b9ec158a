using System;

namespace lib.util
{
    /// <summary>The program's log: one time-stamped line a message, on the error output.</summary>
    public static class Logger
    {
        public static void logError(string a_message) { write("ERROR", a_message); }

        public static void logInfo(string a_message) { write("INFO", a_message); }

        private static void write(string a_level, string a_message)
        {
            Console.Error.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + a_level + " " + a_message);
        }
    }
}
