/*
 * Carries a token's Id string, which is the only member its internal interface declares.
 */
namespace SeldaLor.Models
{
    /// <summary>
    /// 应用程序中传递的对象令牌
    /// </summary>
    public sealed class Token : ITokenClass
    {
        public string Id { get; set; }
    }

    internal interface ITokenClass
    {
        string Id { get; set; }
    }
}
