namespace obmeno.ui.sp
{
    /// <summary>A chart view that PriceFeedDZHI2 can point at a product and load.</summary>
    public interface IChart
    {
        void setExchangeProduct(string a_exchange, string a_product);

        void loadChart();
    }
}
