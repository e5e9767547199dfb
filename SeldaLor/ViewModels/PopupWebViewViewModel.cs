/*
 * Keeps the address of a pop-up browser view and keeps requests for new windows inside it. Init
 * sets the first address. For both the legacy WebView and WebView2, a new-window request is marked
 * handled and its target URI replaces Url, which raises change notification through SetProperty.
 * The WebView2 handler is attached on Loaded, once the core has finished initializing, and
 * detached on Unloaded.
 */
using System;
using SeldaLor.ViewModels.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Microsoft.Web.WebView2.Core;
using System.Runtime.InteropServices.WindowsRuntime;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml;

namespace SeldaLor.ViewModels
{
    internal class PopupWebViewViewModel : BaseViewModel
    {
        private string _url;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init(string url)
        {
            Url = url;
        }

        /// <summary>
        /// URL
        /// </summary>
        public string Url { get => _url; set => SetProperty(ref _url, value); }
    
        /// <summary>
        /// 開こうとするページURL
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void OnNewWindowRequested(Windows.UI.Xaml.Controls.WebView sender, WebViewNewWindowRequestedEventArgs args)
        {
            // Marking the request handled stops the platform from opening a separate window, and
            // the target goes into Url instead.
            args.Handled = true;
            Url = args.Uri.ToString();
        }

    /// <summary>
    /// WebView2コントロールが読み込まれたとき
    /// </summary>
        public async void OnWebViewControlLoaded(object sender, RoutedEventArgs e)
        {
            var webView = sender as WebView2;
            if (webView == null) return;
            // CoreWebView2 stays null until this await completes, so the subscription has to come
            // after it.
            await webView.EnsureCoreWebView2Async();
            webView.CoreWebView2.NewWindowRequested += OnWebView2NewWindowRequested;
        }

        /// <summary>
        /// WebView2コントロールがアンロードされたとき
        /// </summary>
        public void OnWebViewControlUnloaded(object sender, RoutedEventArgs e)
        {
            var webView = sender as WebView2;
            // There is nothing to detach if the core never finished initializing.
            if (webView?.CoreWebView2 == null) return;

            webView.CoreWebView2.NewWindowRequested -= OnWebView2NewWindowRequested;
        }

        /// <summary>        
        /// 開こうとするページURL
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnWebView2NewWindowRequested(CoreWebView2 sender, CoreWebView2NewWindowRequestedEventArgs args)
        {           
            args.Handled = true;
            Url = args.Uri.ToString();
        }
    }
}
