namespace SeldaLor.Models
{
    /// <summary>
    /// The store's record of a purchase, found by its order key after paying.
    /// </summary>
    internal sealed class PayResult
    {
        public bool Result { get; set; }

        public string TransactionId { get; set; }

        public string PurchasedCountry { get; set; }

        public string ListPrice { get; set; }

        public string CurrencyCode { get; set; }
    }
}
