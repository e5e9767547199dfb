using System.Xml.Serialization;

namespace SeldaLor.Models
{
    /// <summary>
    /// 表示收据和通过功能触手可及的权力信息IsPurchased、IsEntitled和IsRestricted.
    /// </summary>
    [XmlRoot(nameof(ProductReceipt))]
    public sealed class ProductReceipt : IProductReceiptClass
    {
    }

    internal interface IProductReceiptClass
    {
    }
}
