using System.Xml.Serialization;

namespace SeldaLor.Models
{
    /// <summary>
    /// 支付类
    /// </summary>
    public  sealed class Payment : IPaymentClass
    {
    }

    internal interface IPaymentClass
    {
    }
}
