namespace lib.data
{
    /// <summary>A row of the product table (product_id, the one value its callers read, is ParameterRow's).</summary>
    public class ProductInfoRow : ParameterRow
    {
        public const string TABLE_NAME = "product";
    }
}
