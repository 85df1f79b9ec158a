namespace lib.util
{
    /// <summary>One field of a fixed-width line: its text as it stands in the line.</summary>
    public interface IFormatItem
    {
        string formatText();
    }
}
