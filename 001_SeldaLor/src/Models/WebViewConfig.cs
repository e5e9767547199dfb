namespace SeldaLor.Models
{
    ///<summary>
    ///webview 配置文件
    ///</summary>
    public sealed class WebViewConfig : IWebViewConfigClass
    {
    }

    internal interface IWebViewConfigClass
    {
    }
}
