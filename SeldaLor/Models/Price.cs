/*
 * An empty data-contract price type, paired with an internal interface that has no members.
 */
using System.Runtime.Serialization;

namespace SeldaLor.Models
{
    /// <summary>
    /// 价格类
    /// </summary>
      [DataContract]
    public  sealed class Price : IPriceClass
    {
    }

    internal interface IPriceClass
    {
    }
}
