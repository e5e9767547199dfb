/*
 * A single WebView configuration flag that is false unless set, also declared by an internal
 * interface.
 */
namespace SeldaLor.Models
{
    ///<summary>
    ///webview 配置文件
    ///</summary>
    public sealed class WebViewConfig : IWebViewConfigClass
    {
        public bool PreventOpenWindow { get; set; }
    }

    internal interface IWebViewConfigClass
    {
        bool PreventOpenWindow { get; set; }
    }
}
