/*
 * Holds a user's account names, binding and protection flags, tokens and token creation time under
 * an XmlRoot named User. These properties have no XML attributes, so XmlSerializer writes each
 * public read-write one as a child element named after it. The internal interface declares only
 * Id, Account and Token.
 */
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

        public string Account { get; set; }

        public string AccountFull { get; set; }

        public bool IsBindEmail { get; set; }

        public bool IsBindPhone { get; set; }

        public bool IsPasswordProtected { get; set; }

        public string Token { get; set; }

        public bool IsAuthenticate { get; set; }

        public string AccessToken { get; set; }

        public System.DateTimeOffset LastAccessTokenCreationDate { get; set; }
    }

    internal interface IUserInfoClass
    {
        string Id { get; set; }

        string Account { get; set; }

        string Token { get; set; }
    }
}
