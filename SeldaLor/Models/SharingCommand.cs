/*
 * An empty data-contract type for a share command, with an internal interface that has no members.
 */
using System.Runtime.Serialization;

namespace SeldaLor.Models
{
    /// <summary>
    /// 分享指令
    /// </summary>
    [DataContract]
    public sealed class SharingCommand : ISharingCommandClass
    {
    }

    internal interface ISharingCommandClass
    {
    }
}
