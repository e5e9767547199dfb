namespace SeldaLor.Models
{
    /// <summary>
    /// 第三方的隐私声明。
    /// </summary>
    public sealed class Privacy : IPrivacyClass
    {
    }

    internal interface IPrivacyClass
    {
    }
}
