namespace lib.data
{
    /// <summary>A row of the market to product mapping table.</summary>
    public class MarketProductMappingRow : ParameterRow
    {
        public const string TABLE_NAME = "market_product_mapping";
    }
}
