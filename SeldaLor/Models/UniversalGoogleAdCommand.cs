/*
 * A command message from the front-end page with an ad unit, a channel, a tag and a test flag as
 * data members. The internal interface declares only the two IDs.
 */
using System.Runtime.Serialization;

namespace SeldaLor.Models
{
    /// <summary>
    /// 从前端页面获取到的命令消息
    /// </summary>
    [DataContract]
    public sealed class UniversalGoogleAdCommand : IUniversalGoogleAdCommandClass
    {
        [DataMember]
        public string AdUnitId { get; set; }

        [DataMember]
        public string ChannelId { get; set; }

        [DataMember]
        public string Tag { get; set; }

        /// <summary>
        /// Falls back to false when the message leaves it out.
        /// </summary>
        [DataMember]
        public bool IsTest { get; set; }
    }

    internal interface IUniversalGoogleAdCommandClass
    {
        string AdUnitId { get; set; }

        string ChannelId { get; set; }
    }
}
