namespace SeldaLor.Models
{
    /// <summary>
    /// A purchase reported to Kochava.
    /// </summary>
    internal sealed class KochavaPayEvent
    {
        public string Amount { get; set; }

        public string Currency { get; set; }

        public string OrderKey { get; set; }

        public string TransactionId { get; set; }
    }
}
