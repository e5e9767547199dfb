/*
 * A store order as the payment server issues it (XML), carried through the purchase and sent back
 * when the order is fulfilled or cancelled. XmlSerializer reads only public types.
 */
namespace SeldaLor.Models
{
    public sealed class PayInfo
    {
        public string OrderKey { get; set; }

        public string ProductId { get; set; }

        public string GoodsKeyJson { get; set; }

        public string AppKeyVerify { get; set; }

        public bool IsBeforeVerify { get; set; }

        public bool IsAfterVerify { get; set; }

        public string NotifyUrl { get; set; }

        public string SecretKey { get; set; }

        public string Amount { get; set; }

        public string CurrencyCode { get; set; }

        public string Desc { get; set; }

        public string TransactionId { get; set; }

        public string Result { get; set; }

        public string PurchasePriceXml { get; set; }

        public string PurchaseCurrency { get; set; }

        public string PurchaseAmount { get; set; }

        public string PurchaseCountry { get; set; }
    }
}
