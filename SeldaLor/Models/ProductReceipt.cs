/*
 * Maps the ProductReceipt element for XmlSerializer. Id, ProductId and PurchasePrice are read and
 * written as attributes of that element. PurchaseCurrency and PurchaseAmount are skipped by the
 * serializer. The internal interface declares all five properties.
 */
using System.Xml.Serialization;

namespace SeldaLor.Models
{
    /// <summary>
    /// 表示收据和通过功能触手可及的权力信息IsPurchased、IsEntitled和IsRestricted.
    /// </summary>
    [XmlRoot(nameof(ProductReceipt))]
    public sealed class ProductReceipt : IProductReceiptClass
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string ProductId { get; set; }

        [XmlAttribute]
        public string PurchasePrice { get; set; }

        /// <summary>
        /// XmlIgnore keeps this and PurchaseAmount out of the XML, so after deserializing both stay
        /// null until code sets them.
        /// </summary>
        [XmlIgnore]
        public string PurchaseCurrency { get; set; }

        [XmlIgnore]
        public string PurchaseAmount { get; set; }
    }

    internal interface IProductReceiptClass
    {
        string Id { get; set; }

        string ProductId { get; set; }

        string PurchasePrice { get; set; }

        string PurchaseCurrency { get; set; }

        string PurchaseAmount { get; set; }
    }
}
