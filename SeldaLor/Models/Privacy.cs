/*
 * Holds a third party's privacy statement as two URL strings, one for the policy and one for the
 * user, both also declared by an internal interface.
 */
namespace SeldaLor.Models
{
    /// <summary>
    /// 第三方的隐私声明。
    /// </summary>
    public sealed class Privacy : IPrivacyClass
    {
        public string PolicyUrl { get; set; }
        public string UserUrl { get; set; }
    }

    internal interface IPrivacyClass
    {
        string PolicyUrl { get; set; }
        string UserUrl { get; set; }
    }
}
