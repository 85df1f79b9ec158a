namespace lib.data
{
    /// <summary>Target of the jobs' <c>using static lib.data.EnumFunctions</c>; no member is called yet.</summary>
    public static class EnumFunctions
    {
    }
}
