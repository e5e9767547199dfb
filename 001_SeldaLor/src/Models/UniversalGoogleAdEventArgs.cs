namespace SeldaLor.Models
{
    /// <summary>
    /// 事件参数
    /// </summary>
    public sealed class UniversalGoogleAdEventArgs : IUniversalGoogleAdEventArgsClass
    {
    }

    internal interface IUniversalGoogleAdEventArgsClass
    {
    }
}
