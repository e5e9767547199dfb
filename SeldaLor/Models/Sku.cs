/*
 * An empty data-contract SKU type with an internal interface that has no members.
 */
using System.Runtime.Serialization;

namespace SeldaLor.Models
{
    /// <summary>
    /// 应用程序SKUAppStoreSku
    /// </summary>
    [DataContract]
    public sealed class Sku : ISkuClass
    {
    }

    internal interface ISkuClass
    {
    }
}
