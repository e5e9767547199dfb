/*
 * Hosts an H5 page in a WebView2 and links it to the app's native services in both directions.
 * When the control loads, a script fetched over HTTP is registered to run in every new document,
 * the page at Url is opened, and a HostBridge object is exposed to page script. Page commands
 * arrive as JSON through OnBridgeCommand, and CommandProcess routes them to the login, payment,
 * rating, advertising, sharing and certification managers. Results go back to the page by passing
 * MG_-prefixed function names and string arguments to ExecuteScriptFunctionAsync. Payment asset
 * changes and universal ad events arrive through static manager events subscribed in the
 * constructor, while bubble-menu events are wired only after a successful login.
 */
#region

using System;
using System.Threading.Tasks;
using Windows.UI.Popups;
using Windows.Web.Http;
using Microsoft.UI.Xaml.Controls;
using Windows.Foundation;
using Windows.UI.Xaml;
using SeldaLor.Bridge;
using Microsoft.Web.WebView2.Core;
using WinRTAdapter;
using SeldaLor.Models;
using SeldaLor.Utilities;
using System.Linq;
using SeldaLor.ViewModels.Core;
using System.Runtime.CompilerServices;

#endregion

namespace SeldaLor.ViewModels
{
    /// <summary>
    /// 加载H5的ViewModel对象
    /// </summary>
    internal class H5LoaderViewModel : BaseViewModel
    {
        /// <summary>
        /// Null until OnWebViewControlLoaded has created it, which is why OnWebViewControlUnloaded
        /// checks it before unsubscribing.
        /// </summary>
        private HostBridge _bridge;
        /// <summary>
        /// Address the control navigates to once it has loaded, so it has to be set before
        /// OnWebViewControlLoaded reaches its Navigate call.
        /// </summary>
        private string _url;

        /// <summary>
        /// Control used by every MG_ callback to run script in the page, captured once at
        /// construction.
        /// </summary>
        private readonly WebView2 _webView;
        /// <summary>
        /// Run after each successful navigation, not just the first one, because
        /// Webview_NavigationCompleted stays subscribed until the control unloads.
        /// </summary>
        private Action _onWebViewNavigationCompleted;

        #region Constructor

        /// <summary>
        /// The two static subscriptions made here feed PaymentCallback and
        /// UniversalGoogleAdCallback for as long as the manager events hold this instance.
        /// </summary>
        public H5LoaderViewModel(WebView2 webView)
        {
            _webView = webView;

            PaymentManager.AssetsChanged += PaymentManager_AssetsChanged;
            AdvertisingManager2.UniversalGoogleAdEvent += AdvertisingManager_UniversalGoogleAdEvent;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// 设置Web加载Navigation完成后回调委托
        /// </summary>
        /// <param name="navigationCompleted">委托</param>
        public void SetNavigationCompletedCallback(Action navigationCompleted)
        {
            // Replaces any earlier callback instead of adding to it, so only the most recent
            // delegate runs.
            _onWebViewNavigationCompleted = navigationCompleted;
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Any asset change triggers a full push of the current asset list to the page.
        /// PaymentCallback decides whether there is anything to send.
        /// </summary>
        private void PaymentManager_AssetsChanged(object sender, AssetsChangedEventArgs2 e)
        {
            PaymentCallback();
        }

        /// <summary>
        /// Forwards the ad event's method and parameter unchanged to the page callback.
        /// </summary>
        private void AdvertisingManager_UniversalGoogleAdEvent(object sender, AdEventArgs e)
        {
            UniversalGoogleAdCallback(e.Method, e.Param);
        }

        #endregion

        #region Control Event

        /// <summary>
        /// WebView加载完成后绑定此事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void OnWebViewControlLoaded(object sender, RoutedEventArgs e)
        {
            // Does nothing unless the event comes from a WebView2, since the CoreWebView2 calls
            // below need one.
            if (!(sender is WebView2 webView))
            {
                return;
            }

            // Subscribed before the core is created, so the completion of the first Navigate below
            // is already observed.
            webView.NavigationCompleted += Webview_NavigationCompleted;

            // 确强 webview2 异步创建完毕
            await webView.EnsureCoreWebView2Async();

            // 每个新文档（包括 Url 的页面）创建时都运行通信脚本
            var script = await PrepareScriptAsync();
            // The script is registered before Navigate, so it already runs in the first document.
            // If the download failed, the script is null, injection is skipped and the page still
            // loads without it.
            if (!string.IsNullOrEmpty(script)) await webView.CoreWebView2.AddScriptToExecuteOnDocumentCreatedAsync(script);

            // Uses the Url property as it is at this moment. Later changes to Url do not navigate
            // again.
            webView.CoreWebView2.Navigate(Url);
            webView.CoreWebView2.NewWindowRequested += OnNewWindowRequested;

            // The bridge is created on every load. Its Command event is the single way page
            // commands reach CommandProcess.
            _bridge = new HostBridge();
            _bridge.Command += OnBridgeCommand;

            var adapter = new DispatchAdapter();
            // The adapter wraps the bridge so page script can call it as the host object named
            // "MGUWPSDK".
            webView.CoreWebView2.AddHostObjectToScript("MGUWPSDK", adapter.WrapObject(_bridge, adapter));
        }

        /// <summary>
        /// WebView 从可视化树移除之后取消对事件的订阅
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnWebViewControlUnloaded(object sender, RoutedEventArgs e)
        {
            // Only the navigation and bridge subscriptions are removed here. The constructor's
            // static subscriptions and the new-window handler stay in place.
            if (sender is WebView2 webView)
            {
                webView.NavigationCompleted -= Webview_NavigationCompleted;
            }

            if (_bridge != null)
            {
                _bridge.Command -= OnBridgeCommand;
            }
        }

        #endregion

        #region Script

        /// <summary>
        /// 使用此默认js代码和 H5 侧进行通信
        /// </summary>
        private async Task<string> PrepareScriptAsync()
        {
            // Any failure, whether a network error, a non-success status or a read error, is
            // swallowed and turned into null, which the caller treats as "no script to inject".
            try
            {
                const string url = "https://api.sdk-host.example/web/h5sdkcallback.js";
                // Each call creates and disposes its own HttpClient, because the script is fetched
                // once per control load.
                using (var client = new HttpClient())
                {
                    var response = await client.GetAsync(new Uri(url));
                    response?.EnsureSuccessStatusCode();

                    return await response.Content.ReadAsStringAsync();
                }
            }
            catch
            {
                return null;
            }
        }

        #endregion

        #region WebView2 Navigation Event

        /// <summary>
        /// Failed navigations are ignored, so the callback fires only for pages that loaded
        /// successfully.
        /// </summary>
        private void Webview_NavigationCompleted(WebView2 sender, CoreWebView2NavigationCompletedEventArgs args)
        {
            if (!args.IsSuccess)
            {
                return;
            }
            _onWebViewNavigationCompleted?.Invoke();
        }

        #endregion

        #region Bridge Event

        /// <summary>
        /// Takes the deferral first and completes it in finally, so the script-side call is always
        /// released, even when CommandProcess throws synchronously.
        /// </summary>
        private void OnBridgeCommand(object sender, HostBridgeCommandArgs e)
        {
            var deferral = e.Deferral;
            var json = e.CommandJson;

            try
            {
                // CommandProcess is async void, so it returns at its first incomplete await. Long
                // operations such as dialogs, payments or ads continue after the deferral
                // completes and report back through MG_ callbacks, not through Result.
                CommandProcess(json);
                // The page always receives an empty result. Outcomes reach it through the MG_
                // callbacks.
                e.Result = string.Empty;
            }
            finally
            {
                deferral.Complete();
            }
        }

        /// <summary>
        /// 防止桥接代码在新窗口打开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnNewWindowRequested(CoreWebView2 sender, CoreWebView2NewWindowRequestedEventArgs args)
        {
            // New windows are blocked when there is no config, no WebViewConfig, or
            // PreventOpenWindow is true. A new window opens only when a WebViewConfig exists and
            // has PreventOpenWindow set to false.
            if (ApplicationManager2.AppInfo.Config == null ||
                ApplicationManager2.AppInfo.Config.WebViewConfig == null || 
                ApplicationManager2.AppInfo.Config.WebViewConfig.PreventOpenWindow)
            {
                // Marking the request handled without supplying a window stops WebView2 from
                // opening one.
                args.Handled =true;
            }
        }

        #endregion

        #region Command Process

        /// <summary>
        /// Expects an envelope with CommandType and a Payload, which is deserialized again into the
        /// command-specific type.
        /// </summary>
        public async void CommandProcess(string json)
        {
            // Anything that is not an envelope, or has an empty CommandType, falls back to the
            // legacy format. For example, the bare string login fails to parse as an envelope and
            // reaches ShowLogin through LegacyScriptNotify.
            if (!JsonParseHelper.Deserialize<CommandEnvelope>(json, out var command) ||
                string.IsNullOrEmpty(command.CommandType))
            {
                LegacyScriptNotify(json);
                return;
            }

            // Unknown command types match no case and are ignored without any reply to the page.
            switch (command.CommandType)
            {
                case "openAd":
                    // Each payload is parsed on its own. When parsing fails the command is
                    // dropped, with no callback and no error sent back.
                    if (!JsonParseHelper.Deserialize<OpenAdCommand>(command.Payload, out var adObject))
                    {
                        break;
                    }

                    OpenAdvertising(adObject);
                    break;
                case "openGoogleGameAd":
                    if (!JsonParseHelper.Deserialize<GoogleGameAdObject>(command.Payload, out var googleGameAd))
                    {
                        break;
                    }

                    OpenGoogleGameAd(googleGameAd);
                    break;
                case "openGoogleContentAd":
                    if (!JsonParseHelper.Deserialize<GoogleContentAdObject>(command.Payload, out var googleContentAd))
                    {
                        break;
                    }

                    OpenGoogleContentAd(googleContentAd);
                    break;
                case "openCertification":
                    ShowCertification();
                    break;
                case "openShare":
                    if (!JsonParseHelper.Deserialize<SharingCommand2>(command.Payload, out var sharingCommand))
                    {
                        break;
                    }

                    OpenShare(sharingCommand);
                    break;
                case "openUniversalGoogleAd":
                    if (!JsonParseHelper.Deserialize<AdCommand>(command.Payload, out var universalGoogleAd))
                    {
                        break;
                    }

                    OpenUniversalGoogleAd(universalGoogleAd);
                    break;
                case "ReportMgAssestFulfillment":
                    if (!JsonParseHelper.Deserialize<PayFulfillmentCommand>(command.Payload, out var payFulfillmentCommand))
                    {
                        break;
                    }

                    PayFulfillment(payFulfillmentCommand);
                    break;
                case "login":
                    ShowLogin();
                    break;
                case "openPay":
                    if (!JsonParseHelper.Deserialize<PayCommand>(command.Payload, out var payCommand))
                    {
                        break;
                    }

                    OpenPayment(payCommand);
                    break;
                case "rating":
                    ShowRating();
                    break;
                case "isRating":
                    IsRating();
                    break;
                case "cancelPay":
                    // Only shows a localized notice. No MG_PayCancel callback is sent on this
                    // path.
                    await new MessageDialog(ResourceLoaderHelper.GetString("TipsCancelPayment")).ShowAsync();
                    break;
            }
        }

        /// <summary>
        /// 兼容旧版的新语法糖
        /// </summary>
        /// <param name="json"></param>
        private async void LegacyScriptNotify(string json)
        {
            // The plain-word commands are checked first. Any other string is tried as a raw
            // PayCommand, and if that also fails to parse it is ignored.
            switch (json)
            {
                case "login":
                    ShowLogin();
                    return;
                case "rating":
                    ShowRating();
                    return;
                case "displayCancelPay":
                    await new MessageDialog(ResourceLoaderHelper.GetString("TipsCancelPayment")).ShowAsync();
                    return;
            }

            if (JsonParseHelper.Deserialize<PayCommand>(json, out var payCommand))
            {
                OpenPayment(payCommand);
            }
        }

        #endregion

        #region Rating
        
        /// <summary>
        /// 展示评分界面
        /// </summary>
        async void ShowRating()
        {
            // The page is told only when the review call reports success. Otherwise it gets no
            // reply.
            if ((await ApplicationManager2.ShowRatingReviewAsync()).ReturnValue)
            {
                RatingCallback();
            }
        }

        private void RatingCallback()
        {
            // The script call is marshalled to the UI thread, and a failed script call is
            // swallowed.
            DispatcherHelper.SafeInvoke(async () =>
            {
                try
                {
                    await _webView.ExecuteScriptFunctionAsync("MG_RatingCallBack", null);
                }
                catch
                {
                    //ignore;
                }
            });
        }

        /// <summary>
        /// 查询是否评分
        /// </summary>
        async void IsRating()
        {
            // Sends the stored review state back as "1" for reviewed and "0" for not reviewed.
            var result = await ApplicationManager2.IsRatingReviewedAsync();
            IsRatingCallback(result.ReturnValue);
        }

        private void IsRatingCallback(bool isRating)
        {
            DispatcherHelper.SafeInvoke(async () =>
            {
                try
                {
                    await _webView.ExecuteScriptFunctionAsync("MG_IsRatingCallBack", isRating ? "1" : "0");
                }
                catch
                {
                    //ignore;
                }
            });
        }
        #endregion

        #region Login

        private async void ShowLogin()
        {
            // LoginCallback runs only when authentication reports success. Cancelled or failed
            // logins produce no callback.
            if ((await AccountSession.AuthenticateAsync()).ReturnValue)
            {
                LoginCallback();
            }
        }

        private void LoginCallback()
        {
            // All three credentials must be present. A missing user or any empty account, id or
            // token sends nothing to the page and leaves the bubble hidden.
            if (!(AccountSession.UserInfo is { } user))
            {
                return;
            }

            var account = user.Account;
            var id = user.Id;
            var token = user.Token;

            if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(id) || string.IsNullOrEmpty(token))
            {
                return;
            }

            DispatcherHelper.SafeInvoke(async () =>
            {
                try
                {
                    // Account, id and token are passed to MG_CallBack in that order. If this
                    // throws, the catch skips the bubble steps too.
                    await _webView.ExecuteScriptFunctionAsync("MG_CallBack", account, id, token);

                    // 必须执行完登录回调脚本后再注册泡泡菜单相关事件和显示泡泡菜单
                    UnregisterBubbleEvents();
                    // Removing the handlers before adding them again keeps exactly one
                    // subscription per handler when login succeeds more than once.
                    BubbleManager.ShowBubble();
                    RegisterBubbleEvents();
                }
                catch
                {
                    //ignore;
                }
            });
        }

        #endregion

        #region Bubble
        
        private void UnregisterBubbleEvents()
        {
            BubbleManager.BubbleOpenCloseEvent -= BubbleManagerOnBubbleOpenCloseEvent;
            BubbleManager.BubbleIntegralWallRewardsChanged -= BubbleManagerOnBubbleIntegralWallRewardsChanged;
            BubbleManager.BubbleIntegralWallFirePwChangeEvents -= BubbleManagerOnBubbleIntegralWallFirePwChangeEvents;
        }
        private void RegisterBubbleEvents()
        {
            BubbleManager.BubbleOpenCloseEvent += BubbleManagerOnBubbleOpenCloseEvent;
            BubbleManager.BubbleIntegralWallRewardsChanged += BubbleManagerOnBubbleIntegralWallRewardsChanged;
            BubbleManager.BubbleIntegralWallFirePwChangeEvents += BubbleManagerOnBubbleIntegralWallFirePwChangeEvents;
        }

        /// <summary>
        /// Forwards the reported value unchanged to the page as a string.
        /// </summary>
        private void BubbleManagerOnBubbleIntegralWallFirePwChangeEvents(object sender, string pwGold)
        {
            DispatcherHelper.SafeInvoke(async () =>
            {
                try
                {
                    await _webView.ExecuteScriptFunctionAsync("MG_IWPwChangedCallBack", pwGold);
                }
                catch
                {
                    //ignore;
                }
            });
        }

        /// <summary>
        /// Passes the string received from the bubble manager straight to MG_IWInstalledCallBack.
        /// </summary>
        private void BubbleManagerOnBubbleIntegralWallRewardsChanged(object sender, string pfn)
        {
            DispatcherHelper.SafeInvoke(async () =>
            {
                try
                {
                    await _webView.ExecuteScriptFunctionAsync("MG_IWInstalledCallBack", pfn);
                }
                catch
                {
                    //ignore;
                }
            });
        }

        /// <summary>
        /// Turns the bool into the words Open or Close, which is what MG_BubbleOpenCloseCallBack
        /// receives.
        /// </summary>
        private void BubbleManagerOnBubbleOpenCloseEvent(object sender, bool open)
        {
            DispatcherHelper.SafeInvoke(async () =>
            {
                try
                {
                    await _webView.ExecuteScriptFunctionAsync("MG_BubbleOpenCloseCallBack", open ? "Open" : "Close");
                }
                catch
                {
                    //ignore;
                }
            });
        }
        #endregion

        #region Payment

        /// <summary>
        /// A false result from the pay channel, whether from cancelling or failing, is reported to
        /// the page as MG_PayCancel. On success nothing is sent here, because completed purchases
        /// reach the page through AssetsChanged and PaymentCallback.
        /// </summary>
        private async void OpenPayment(PayCommand payCommand)
        {
            if (!(await PaymentManager.OpenPayChannelAsync(payCommand)).ReturnValue)
            {
                CancelCallback();
            }
        }

        private void PaymentCallback()
        {
            // Nothing is sent when the list is null or empty, or when serialization fails, so the
            // page never receives an empty payment result.
            if (PaymentManager.AssetsList == null || !PaymentManager.AssetsList.Any())
            {
                return;
            }

            if (!JsonParseHelper.Serialize(PaymentManager.AssetsList, out var json))
            {
                return;
            }

            DispatcherHelper.SafeInvoke(async () =>
            {
                try
                {
                    // The page receives the whole asset list as one JSON string, not just the
                    // items that changed.
                    await _webView.ExecuteScriptFunctionAsync("MG_PayBack", json);
                }
                catch
                {
                    //ignore;
                }
            });
        }

        private async void CancelCallback()
        {
            try
            {
                // Unlike the dispatched callbacks, this call runs on whatever context OpenPayment
                // resumed on.
                await _webView.ExecuteScriptFunctionAsync("MG_PayCancel", string.Empty);
            }
            catch
            {
                //ignore;
            }
        }

        #endregion

        #region Advertising

        /// <summary>
        /// For each visual ad type, the click handler is removed and then added back so that
        /// repeated open commands never deliver a click twice. When the manager reports success,
        /// the page receives MG_AdCloseCallBack with the ad unit.
        /// </summary>
        private async void OpenAdvertising(OpenAdCommand adObject)
        {
            switch (adObject.AdType)
            {
                case AdUnitType.Interstitial:
                    AdvertisingManager2.ClickInterstitialAdEvent -= OnClickInterstitialAdEvent;
                    AdvertisingManager2.ClickInterstitialAdEvent += OnClickInterstitialAdEvent;

                    if ((await AdvertisingManager2.ShowAd(adObject.AdUnit)).ReturnValue)
                    {
                        AdCloseCallback(adObject.AdUnit);
                    }
                    break;
                case AdUnitType.Banner:
                    AdvertisingManager2.ClickBannerAdEvent -= OnClickBannerAdEvent;
                    AdvertisingManager2.ClickBannerAdEvent += OnClickBannerAdEvent;

                    // Banner placement and the close button come straight from the page's command.
                    var bannerAdOption = new BannerAdSettingOptions
                    {
                        DisplayCloseButton = adObject.DisplayCloseButton,
                        HorizontalAlignment = adObject.HorizontalAlignment,
                        VerticalAlignment = adObject.VerticalAlignment
                    };

                    if ((await AdvertisingManager2.ShowAd(adObject.AdUnit, adObject.AdType, bannerAdOption)).ReturnValue)
                    {
                        AdCloseCallback(adObject.AdUnit);
                    }
                    break;
                case AdUnitType.Couplet:
                    AdvertisingManager2.ClickCoupletAdEvent -= OnClickCoupletAdEvent;
                    AdvertisingManager2.ClickCoupletAdEvent += OnClickCoupletAdEvent;

                    // Couplet options use CoupletMode in place of a horizontal alignment.
                    var coupletAdOption = new CoupletAdSettingOptions
                    {
                        DisplayCloseButton = adObject.DisplayCloseButton,
                        CoupletDisplayMode = adObject.CoupletMode,
                        VerticalAlignment = adObject.VerticalAlignment
                    };

                    if ((await AdvertisingManager2.ShowAd(adObject.AdUnit, adObject.AdType, coupletAdOption)).ReturnValue)
                    {
                        AdCloseCallback(adObject.AdUnit);
                    }
                    break;
                case AdUnitType.FullScreenInterstitial:
                    AdvertisingManager2.ClickFullScreenInterstitalAdEvent -= OnClickFullScreenInterstitialAdEvent;
                    AdvertisingManager2.ClickFullScreenInterstitalAdEvent += OnClickFullScreenInterstitialAdEvent;

                    if ((await AdvertisingManager2.ShowAd(adObject.AdUnit, adObject.AdType)).ReturnValue)
                    {
                        AdCloseCallback(adObject.AdUnit);
                    }
                    break;
                case AdUnitType.FullScreen:
                    AdvertisingManager2.ClickFullScreenAdEvent -= OnClickFullScreenAdEvent;
                    AdvertisingManager2.ClickFullScreenAdEvent += OnClickFullScreenAdEvent;

                    if ((await AdvertisingManager2.ShowAd(adObject.AdUnit, adObject.AdType)).ReturnValue)
                    {
                        AdCloseCallback(adObject.AdUnit);
                        // Login is chained only after a successful full-screen ad, and only when
                        // the page asked for it.
                        if (adObject.ContinueLogin)
                        {
                            ShowLogin();
                        }
                    }
                    break;
                case AdUnitType.ExistScreen:
                    // Only records the unit to use on exit. Nothing is shown now and no callback
                    // is sent.
                    AdvertisingManager2.SetupExitAdUnitId(adObject.AdUnit);
                    break;
            }
        }

        private void OnClickInterstitialAdEvent(object sender, AdClickEventArgs e)
        {
            AdClickCallback(e);
        }

        private void OnClickBannerAdEvent(object sender, AdClickEventArgs e)
        {
            AdClickCallback(e);
        }

        private void OnClickCoupletAdEvent(object sender, AdClickEventArgs e)
        {
            AdClickCallback(e);
        }

        private void OnClickFullScreenAdEvent(object sender, AdClickEventArgs e)
        {
            AdClickCallback(e);
        }

        private void OnClickFullScreenInterstitialAdEvent(object sender, AdClickEventArgs e)
        {
            AdClickCallback(e);
        }

        /// <summary>
        /// Click callbacks pass both the ad unit and the ad key to the page, while close callbacks
        /// pass only the unit.
        /// </summary>
        private async void AdClickCallback(AdClickEventArgs e)
        {
            try
            {
                await _webView.ExecuteScriptFunctionAsync("MG_AdClickCallBack", e.AdUnit, e.AdKey);
            }
            catch
            {
                //ignore;
            }
        }

        private async void AdCloseCallback(string adUnit)
        {
            try
            {
                await _webView.ExecuteScriptFunctionAsync("MG_AdCloseCallBack", adUnit);
            }
            catch
            {
                //ignore;
            }
        }

        private async void OpenGoogleGameAd(GoogleGameAdObject adObject)
        {
            // The page supplies the ad size. The close callback returns the same AdCode, so the
            // page can match it to the ad it opened.
            var gameAdSetting = new AdOptions
            {
                Height = adObject.Height,
                Width = adObject.Width
            };

            if ((await AdvertisingManager2.ShowGoogleAd(adObject.AdCode, gameAdSetting)).ReturnValue)
            {
                GoogleGameAdCloseCallback(adObject.AdCode);
            }

        }

        private async void GoogleGameAdCloseCallback(string adCode)
        {
            try
            {
                await _webView.ExecuteScriptFunctionAsync("MG_GoogleGameAdCloseCallBack", adCode);
            }
            catch
            {
                //ignore;
            }
        }

        private async void OpenGoogleContentAd(GoogleContentAdObject adObject)
        {
            // Content ads are only displayed. The page receives no close or result callback for
            // any of these types, and unknown types are ignored.
            switch (adObject.Type)
            {
                case GoogleAdType.Table:
                    await AdvertisingManager2.ShowGoogleAdTable(adObject.AdSenseUrl, adObject.AdClient, adObject.AdSlot);
                    break;
                case GoogleAdType.CoupletLeft:
                    await AdvertisingManager2.ShowGoogleAdCoupletLeft(adObject.AdSenseUrl, adObject.AdClient, adObject.AdSlot);
                    break;
                case GoogleAdType.CoupletRight:
                    await AdvertisingManager2.ShowGoogleAdCoupletRight(adObject.AdSenseUrl, adObject.AdClient, adObject.AdSlot);
                    break;
                case GoogleAdType.Banner:
                    await AdvertisingManager2.ShowGoogleAdBanner(adObject.AdSenseUrl, adObject.AdClient, adObject.AdSlot);
                    break;
            }
        }
        #endregion

        #region Certification

        private async void ShowCertification()
        {
            // Awaited only so the flow continues after the window. Its outcome is not reported to
            // the page.
            await CertificationManager.OpenCertificationAsync();
        }

        #endregion

        #region Sharing

        private async void OpenShare(SharingCommand2 shareCommand)
        {
            // The sharing result is not reported back to the page.
            await SharingManager.OpenSharingChannelAsync(shareCommand);
        }

        #endregion

        #region Universal Google Ad

        private async void OpenUniversalGoogleAd(AdCommand adObject)
        {
            // Progress reaches the page through the UniversalGoogleAdEvent subscription made in
            // the constructor, not through a return value here.
            await AdvertisingManager2.ShowUniversalGoogleAdAsync(adObject);
        }

        private async void UniversalGoogleAdCallback(AdEventType method, string param)
        {
            try
            {
                // The event type goes to the page as its enum name string, followed by the raw
                // parameter.
                await _webView.ExecuteScriptFunctionAsync("MG_UniversalGoogleAdCallBack", method.ToString(), param);
            }
            catch
            {
                //ignore;
            }
        }
        #endregion

        #region Pay Fulfillment

        private async void PayFulfillment(PayFulfillmentCommand payFulfillmentCommand)
        {
            // Only the PayOrder is passed on. The page gets no direct reply, though any resulting
            // asset change would come back through PaymentCallback.
            await PaymentManager.UseAssetAsync(payFulfillmentCommand.PayOrder);
        }

        #endregion
        public string Url
        {
            get => _url;
            // Goes through the base class's SetProperty. The value is read only once, when the
            // control loads.
            set => SetProperty(ref _url, value);
        }
    }
}
