/*
 * Holds one payment URL, a property that its internal interface also declares.
 */
using System.Xml.Serialization;

namespace SeldaLor.Models
{
    /// <summary>
    /// 支付类
    /// </summary>
    public  sealed class Payment : IPaymentClass
    {
        public string Url { get; set; }
    }

    internal interface IPaymentClass
    {
        string Url { get; set; }
    }
}
