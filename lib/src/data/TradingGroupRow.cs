/*
 * Typed trading group row that names the table View_TradingGroup queries and exposes two
 * accounting centre values through the case-blind indexer.
 */
namespace lib.data
{
    /// <summary>A row of the trading group table.</summary>
    public class TradingGroupRow : ParameterRow
    {
        public const string TABLE_NAME = "trading_group";

        public string acct_centre_code { get => get("acct_centre_code"); set => this["acct_centre_code"] = value; }
        public string acct_centre_desc { get => get("acct_centre_desc"); set => this["acct_centre_desc"] = value; }
    }
}
