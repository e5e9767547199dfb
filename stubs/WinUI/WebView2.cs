/*
 * Stand-in for the WinUI 2 WebView2 control, which is not served here. It holds only the members
 * the library calls. There is no browser engine behind it: EnsureCoreWebView2Async fails with
 * PlatformNotSupportedException and CoreWebView2 stays null.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.Core;
using Windows.Foundation;

namespace Microsoft.UI.Xaml.Controls
{
    public class WebView2 : global::Windows.UI.Xaml.Controls.Control
    {
        public CoreWebView2 CoreWebView2 { get; private set; }

        public Uri Source { get; set; }

        public event TypedEventHandler<WebView2, CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;

        public Task EnsureCoreWebView2Async()
        {
            return Task.FromException(new PlatformNotSupportedException("No WebView2 browser engine in this stand-in."));
        }

        protected void OnNavigationCompleted(CoreWebView2NavigationCompletedEventArgs args)
        {
            NavigationCompleted?.Invoke(this, args);
        }
    }
}
