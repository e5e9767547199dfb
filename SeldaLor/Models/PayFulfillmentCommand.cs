namespace SeldaLor.Models
{
    /// <summary>
    /// A page's request to use the asset bought under an order.
    /// </summary>
    internal sealed class PayFulfillmentCommand
    {
        public string PayOrder { get; set; }
    }
}
