using System.Xml.Serialization;

namespace SeldaLor.Models
{
    /// <summary>
    /// 通用游戏信息
    /// </summary>
    [XmlRoot("User")]
    public sealed class UserInfo : IUserInfoClass
    {
    }

    internal interface IUserInfoClass
    {
    }
}
