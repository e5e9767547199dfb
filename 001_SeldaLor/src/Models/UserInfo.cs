using System.Xml.Serialization;

namespace SeldaLor.Models
{
    /// <summary>
    /// 通用游戏信息
    /// </summary>
    [XmlRoot("User")]
    public sealed class UserInfo : IUserInfoClass
    {
        public string Id { get; set; }
    }

    internal interface IUserInfoClass
    {
        string Id { get; set; }
    }
}
