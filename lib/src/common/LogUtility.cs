using lib.util;

namespace lib.common
{
    /// <summary>The jobs' run log: one line of the program's log a run, under its log store.</summary>
    public static class LogUtility
    {
        /// <summary>Logs the run a_title's outcome a_message in the log store a_store.</summary>
        public static void insertRunLog(string a_title, string a_message, string a_store)
        {
            Logger.logInfo(a_store + ": " + a_title + ": " + a_message);
        }
    }
}
