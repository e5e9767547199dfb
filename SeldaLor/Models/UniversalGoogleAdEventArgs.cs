namespace SeldaLor.Models
{
    /// <summary>
    /// 事件参数
    /// </summary>
    public sealed class UniversalGoogleAdEventArgs : IUniversalGoogleAdEventArgsClass
    {
        /// <summary>
        /// What the ad page reported, such as "AdBreakDone".
        /// </summary>
        public string Method { get; set; }

        public string Param { get; set; }
    }

    internal interface IUniversalGoogleAdEventArgsClass
    {
        string Method { get; set; }

        string Param { get; set; }
    }
}
