namespace lib.data
{
    /// <summary>A row of the CACC channel information table.</summary>
    public class CaccChannelInfoRow : ParameterRow
    {
        public const string TABLE_NAME = "cacc_channel_info";
    }
}
