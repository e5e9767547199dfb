using System.Runtime.Serialization;

namespace SeldaLor.Models
{
    /// <summary>
    /// 从前端页面获取到的命令消息
    /// </summary>
    [DataContract]
    public sealed class UniversalGoogleAdCommand : IUniversalGoogleAdCommandClass
    {
    }

    internal interface IUniversalGoogleAdCommandClass
    {
    }
}
