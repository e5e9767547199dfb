/*
 * Builds a signed ad page address, loads it in a WebView2, and resolves the caller's task when the
 * ad finishes or fails. Init checks setup, the token and the channel, then signs the parameters
 * with the app key and stores the URL. Loaded configures the core, navigates to that URL and
 * exposes a bridge object to page script. Script messages pass through an exchanger whose ad
 * callback closes on ad-break completion. Close blanks the view and completes the shared Tcs.
 */
using SeldaLor.Bridge;
using SeldaLor.Bubble;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using SeldaLor.ViewModels.Core;
using Microsoft.UI.Xaml.Controls;
using Microsoft.Web.WebView2.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using System.Threading.Tasks;
using WinRTAdapter;
using Windows.UI.Xaml;
using Microsoft.UI.Xaml;

namespace SeldaLor.ViewModels
{
    /// <summary>
    /// 汎用Google広告ビューモデル
    /// </summary>
    internal class UniversalGoogleAdViewModel : BaseViewModel
    {
        /// <summary>
        /// Created on each Loaded, it receives script messages until Unloaded detaches the handler.
        /// </summary>
        private HostBridge _bridge;
        private Action<AdEventArgs> _eventHandler;

        public TaskCompletionSource<ApiResult> Tcs { get; protected set; }
        public Action Behavior { get; protected set; }
        public WebView2 WebView { get; protected set; }
        public string Url { get => _url; set => SetProperty(ref _url, value); }

        private const string BlankUrl = "about:blank";
        private string _url;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="webView"></param>
        /// <param name="command"></param>
        /// <param name="tcs"></param>
        /// <param name="behavior"></param>
        public void Init(WebView2 webView, AdCommand command, TaskCompletionSource<ApiResult> tcs, Action behavior, Action<AdEventArgs> eventHandler)
        {
            WebView = webView;
            Tcs = tcs;
            Behavior = behavior;
            _eventHandler = eventHandler;
            // Error results go through Close, so the caller's task completes even though no page
            // is loaded.
            if (!ApplicationManager2.SetupCompletedSuccessfully)
            {
                Close(ErrorHandler.MakeErrorResult(100));
                return;
            }

            // Without a token, no URL is built and Init stops here.
            if (string.IsNullOrEmpty(ApplicationManager2.AppInfo.Token.Id))
                return;

            if (string.IsNullOrEmpty(command.ChannelId))
            {
                // google_channel_id 送って来てないので、中断
                Close(ErrorHandler.MakeErrorResult(8192));
                return;
            }


            var parameters = new Dictionary<string, string>()
            {
                { "advertplace_key", command.AdUnitId },
                { "google_channel_id", command.ChannelId },
                { "ad_type", GetAdTypeString(command.AdType) },
                { "ad_tag", command.Tag },
                { "token", ApplicationManager2.AppInfo.Token.Id },
            };

            // The signature covers only the entries added so far, and test is appended after
            // signing, so it is not part of the signed set.
            var sign = MTransport.Sign(ApplicationManager2.AppKey, parameters);
            parameters.Add("sign", sign);
            if (command.IsTest)
            {
                parameters.Add("test", "on");
            }

            Url = BuildUrl(parameters);
            return;
        }

        // Urlパラメータ作成
        private string BuildUrl(Dictionary<string, string> parameters)
        {
            // Each key and value is percent-encoded with EscapeDataString, with null becoming
            // empty, and the pairs are joined with &. For example, ad_tag "a b" becomes
            // ad_tag=a%20b. The query always ends with _= and the current Unix time in
            // milliseconds, formatted invariantly, so calls made in different milliseconds produce
            // different URLs.
            StringBuilder queryString = new StringBuilder();
            queryString.Append("https://ads.example/api_ad/index?"); //base_url

            foreach (var param in parameters)
            {
                queryString.Append(Uri.EscapeDataString(param.Key ?? string.Empty));
                queryString.Append("=");
                queryString.Append(Uri.EscapeDataString(param.Value ?? string.Empty));
                queryString.Append("&");
            }

            queryString.Append("_=");
            var timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(CultureInfo.InvariantCulture);
            queryString.Append(timestamp);

            return queryString.ToString();
        }

        public void OnNavigationCompleted(WebView2 sender, CoreWebView2NavigationCompletedEventArgs args)
        {
            // A page that loads hands control to the caller's behavior, and any failed navigation
            // ends the ad with an error result.
            if (args.IsSuccess)
            {
                Behavior?.Invoke();
            }
            else
            {
                Close(ErrorHandler.MakeErrorResult(8192));
            }
        }

        /// <summary>
        /// WebView2コントロールが読み込まれたとき
        /// </summary>
        public async void OnWebViewControlLoaded(object sender, RoutedEventArgs e)
        {
            var webView = sender as WebView2;
            if (webView == null) return;
            // Settings and Navigate need CoreWebView2, which exists only after this await.
            await webView.EnsureCoreWebView2Async();

            webView.CoreWebView2.Settings.IsPinchZoomEnabled = false;
            webView.CoreWebView2.Settings.IsSwipeNavigationEnabled = false;
            webView.CoreWebView2.Settings.IsZoomControlEnabled = false;
            webView.CoreWebView2.Settings.IsStatusBarEnabled = false;

            webView.CoreWebView2.Navigate(Url);

            // WinRT経由でScriptと接続
            _bridge = new HostBridge();
            _bridge.MessageExchange += OnBridgeMessageExchange;

            // WebView2はこのアダプタを利用する
            var adapter = new DispatchAdapter();
            // The bridge is wrapped by the adapter so that page script can reach it under the name
            // MGUWPSDK.
            webView.CoreWebView2.AddHostObjectToScript("MGUWPSDK", adapter.WrapObject(_bridge, adapter));
        }

        internal void OnWebViewControlUnloaded(object sender, RoutedEventArgs e)
        {
            if (_bridge != null)
            {
                _bridge.MessageExchange -= OnBridgeMessageExchange;
            }
        }

        private void OnBridgeMessageExchange(object sender, HostBridgeExchangeArgs e)
        {
            // The deferral holds the script caller until a result is set, and completing it in
            // finally releases the caller even if the exchange throws.
            var deferral = e.Deferral;
            var method = e.Method;
            var param = e.Param;
            try
            {
                var exchanger = new BubbleExchanger()
                {
                    GoogleAdAction = GoogleAdProcess,
                };

                e.Result = exchanger.MgExchange(method, param);
            }
            finally
            {
                deferral.Complete();
            }
        }

        private void GoogleAdProcess(AdEventArgs args)
        {
            // An ad-break-done event completes the task with a new default ApiResult, and the
            // event is still forwarded to the handler below.
            if (args.Method == AdEventType.AdBreakDone)
            {
                // 完了した場合の処理
                Close(new ApiResult());
            }

            _eventHandler?.Invoke(args);
        }

        private string GetAdTypeString(AdBreakType adType)
        {
            // Any value not listed maps to an empty ad_type, which is still sent and signed.
            switch (adType)
            {
                case AdBreakType.PreRoll:
                    return "preroll";
                case AdBreakType.Start:
                    return "start";
                case AdBreakType.Pause:
                    return "pause";
                case AdBreakType.Next:
                    return "next";
                case AdBreakType.Browse:
                    return "browse";
                case AdBreakType.Reward:
                    return "reward";
                default:
                    return string.Empty;
            }
        }

        internal void Close(ApiResult result)
        {
            // Navigating to about:blank unloads the ad page from the view.
            WebView?.CoreWebView2?.Navigate(BlankUrl);

            // TrySetResult keeps the first result, so a later Close, such as a failed navigation
            // after an earlier error, neither throws nor overwrites it.
            Tcs.TrySetResult(result);
        }
    }
}
