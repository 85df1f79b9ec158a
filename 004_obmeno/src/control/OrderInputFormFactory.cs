namespace obmeno.control
{
    /// <summary>Makes the order-input forms that a price-feed view opens; each view holds one.</summary>
    public class OrderInputFormFactory
    {
    }
}
