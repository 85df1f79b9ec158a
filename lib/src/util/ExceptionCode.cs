/*
 * Pairs each interface-job error code with its message template through ExceptionCodeMsg.
 */
namespace lib.util
{
    /// <summary>The interface jobs' error codes and their messages ({0}, {1}... are the error's values).</summary>
    public static class ExceptionCode
    {
        public const int UPLOAD_FILE_NO_ROWS = 1001;
        public const int INTERFACE_UPLOAD_ERROR = 1002;

        public static string ExceptionCodeMsg(int a_code)
        {
            switch (a_code)
            {
                case UPLOAD_FILE_NO_ROWS:
                    return "The upload file has no rows";
                case INTERFACE_UPLOAD_ERROR:
                    // Three placeholders in order: row, column, then the error text.
                    return "Upload error at row {0}, column {1}: {2}";
                default:
                    // An unlisted code such as 42 gives "Unknown exception code 42" instead of
                    // throwing.
                    return "Unknown exception code " + a_code;
            }
        }
    }
}
