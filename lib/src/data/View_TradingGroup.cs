namespace lib.data
{
    /// <summary>A trading group as the view shows it: its trading group row.</summary>
    public class View_TradingGroup
    {
        public TradingGroupRow tradingGroup { get; } = new TradingGroupRow();
    }
}
