/*
 * Maps a store receipt document whose Receipt root is in the given receipt namespace and holds a
 * ProductReceipt child.
 */
using System.Xml.Serialization;

namespace SeldaLor.Models
{
    /// <summary>
    /// 表示购买一个Windows商店应用程序中或中包含。
    /// </summary>
    [XmlRoot(nameof(Receipt), Namespace = "http://schemas.microsoft.com/windows/2012/store/receipt")]
    public sealed class Receipt : IReceiptClass
    {
        /// <summary>
        /// Deserializing fills one ProductReceipt, which stays null if the element is missing.
        /// </summary>
        [XmlElement(nameof(ProductReceipt))]
        public ProductReceipt ProductReceipt { get; set; }
    }

    internal interface IReceiptClass
    {
        ProductReceipt ProductReceipt { get; set; }
    }
}
