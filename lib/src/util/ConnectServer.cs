namespace lib.util
{
    /// <summary>Target of the jobs' <c>using static lib.util.ConnectServer</c>; no member is called yet.</summary>
    public static class ConnectServer
    {
    }
}
