/*
 * The ad jobs a hosted page asks for, in the ApiResult form the view models use: each Show call
 * starts the ad's view model with its view over the window, on the UI thread, and completes when
 * the ad closes or fails. Clicks reach the game through the static events.
 */
using System;
using System.Threading.Tasks;
using Microsoft.UI.Xaml.Controls;
using SeldaLor.Controls.Advertising;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using SeldaLor.Utilities;
using SeldaLor.ViewModels;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SeldaLor
{
    /// <summary>
    /// Holds no instance state: the events and ExitAdUnitId are static and shared by every caller,
    /// so a handler added here stays attached until it is removed.
    /// </summary>
    internal static class AdvertisingManager2
    {
        /// <summary>
        /// There is one click event per ad kind. ClickEvent picks which of them a shown ad raises,
        /// and Interstitial, ExistScreen and any unlisted kind all go to ClickInterstitialAdEvent.
        /// </summary>
        public static event EventHandler<AdClickEventArgs> ClickBannerAdEvent;

        public static event EventHandler<AdClickEventArgs> ClickCoupletAdEvent;

        public static event EventHandler<AdClickEventArgs> ClickFullScreenAdEvent;

        public static event EventHandler<AdClickEventArgs> ClickFullScreenInterstitalAdEvent;

        public static event EventHandler<AdClickEventArgs> ClickInterstitialAdEvent;

        /// <summary>
        /// Raised from ShowUniversalGoogleAdAsync's callback, and always before the same arguments
        /// go on to AdvertisingManager.FireUniversalGoogleAdEvent.
        /// </summary>
        public static event EventHandler<AdEventArgs> UniversalGoogleAdEvent;

        /// <summary>
        /// The unit whose ad shows when the player leaves the game.
        /// </summary>
        public static string ExitAdUnitId { get; private set; }

        /// <summary>
        /// Stores the value as given, null included; a later call replaces it.
        /// </summary>
        public static void SetupExitAdUnitId(string exitAdUnitId)
        {
            ExitAdUnitId = exitAdUnitId;
        }

        /// <summary>
        /// The one-argument form shows the unit as an interstitial with no options.
        /// </summary>
        public static Task<ApiResult> ShowAd(string adUnitId) => ShowAd(adUnitId, AdUnitType.Interstitial);

        /// <summary>
        /// The same tcs goes both to ShowInPopupAsync and to the view model's Init, which ties the
        /// popup's task to the ad's outcome.
        /// </summary>
        public static Task<ApiResult> ShowAd(string adUnitId, AdUnitType adType, IAdSettingOptions options = null)
        {
            var tcs = new TaskCompletionSource<ApiResult>();
            return DispatcherHelper.ShowInPopupAsync(tcs, () =>
            {
                // The event is looked up when the click happens, not when the ad opens, so
                // handlers added while the ad is showing still receive it. With no handler
                // attached the click is dropped, and the sender is null because the class is
                // static.
                Action<AdClickEventArgs> click = e => ClickEvent(adType)?.Invoke(null, e);
                // FullScreen and FullScreenInterstitial get the full-screen view model, which
                // AdView detects and stretches over the window. Every other kind, Banner and
                // Couplet included, is shown through InterstitialAdViewModel.
                if (adType == AdUnitType.FullScreen || adType == AdUnitType.FullScreenInterstitial)
                {
                    var fullScreen = new FullScreenInterstitialAdViewModel();
                    fullScreen.Init(adUnitId, adType, tcs, options, click, null);
                    return new AdView(fullScreen);
                }
                var vm = new InterstitialAdViewModel();
                vm.Init(adUnitId, adType, tcs, options, click, null);
                return new AdView(vm);
            });
        }

        /// <summary>
        /// Returns the event's current delegate, which may be null. For example, ExistScreen
        /// matches no case and gets ClickInterstitialAdEvent.
        /// </summary>
        private static EventHandler<AdClickEventArgs> ClickEvent(AdUnitType adType)
        {
            switch (adType)
            {
                case AdUnitType.Banner:
                    return ClickBannerAdEvent;
                case AdUnitType.Couplet:
                    return ClickCoupletAdEvent;
                case AdUnitType.FullScreen:
                    return ClickFullScreenAdEvent;
                case AdUnitType.FullScreenInterstitial:
                    return ClickFullScreenInterstitalAdEvent;
                default:
                    return ClickInterstitialAdEvent;
            }
        }

        /// <summary>
        /// No popup is used here: the control is built and shown inside SafeInvoke, and the caller
        /// gets tcs.Task directly. Only the control holds tcs, so only the control can complete it.
        /// </summary>
        public static Task<ApiResult> ShowGoogleAd(string adCode, AdOptions options)
        {
            var tcs = new TaskCompletionSource<ApiResult>();
            DispatcherHelper.SafeInvoke(() => new GoogleGameAdControl().Show(adCode, tcs, options));
            return tcs.Task;
        }

        /// <summary>
        /// The four wrappers differ only in size and place. The banner is 728x90 at bottom centre,
        /// the table is 300x250 centred, and the couplets are 160x600 at the left or right edge,
        /// centred vertically.
        /// </summary>
        public static Task<ApiResult> ShowGoogleAdBanner(string adSenseUri, string adClient, string adSlot) =>
            ShowGoogleContentAd(adSenseUri, adClient, adSlot, new AdContentOptions { Width = 728, Height = 90, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Bottom });

        public static Task<ApiResult> ShowGoogleAdTable(string adSenseUri, string adClient, string adSlot) =>
            ShowGoogleContentAd(adSenseUri, adClient, adSlot, new AdContentOptions { Width = 300, Height = 250, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center });

        public static Task<ApiResult> ShowGoogleAdCoupletLeft(string adSenseUri, string adClient, string adSlot) =>
            ShowGoogleContentAd(adSenseUri, adClient, adSlot, new AdContentOptions { Width = 160, Height = 600, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center });

        public static Task<ApiResult> ShowGoogleAdCoupletRight(string adSenseUri, string adClient, string adSlot) =>
            ShowGoogleContentAd(adSenseUri, adClient, adSlot, new AdContentOptions { Width = 160, Height = 600, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Center });

        /// <summary>
        /// The ad page runs in a popup over the window until the page closes it.
        /// </summary>
        private static Task<ApiResult> ShowGoogleContentAd(string adSenseUri, string adClient, string adSlot, AdContentOptions options)
        {
            var tcs = new TaskCompletionSource<ApiResult>();
            return DispatcherHelper.ShowInPopupAsync(tcs, () =>
            {
                var webView = new Windows.UI.Xaml.Controls.WebView();
                var vm = new GoogleContentAdViewModel();
                vm.Init(webView, adSenseUri, adClient, adSlot, tcs, options, null);
                // If Init has already completed tcs, the web view is abandoned and null is
                // returned as the popup content.
                if (tcs.Task.IsCompleted)
                {
                    return null;
                }
                // Size and alignment come from the view model, which received the options in Init.
                webView.Width = vm.AdWidth;
                webView.Height = vm.AdHeight;
                webView.HorizontalAlignment = vm.ControlHorizontalAlignment;
                webView.VerticalAlignment = vm.ControlVerticalAlignment;
                // The handlers are attached before Navigate, so the first NavigationCompleted and
                // any ScriptNotify from the page reach the view model.
                webView.NavigationCompleted += vm.OnNavigationCompleted;
                webView.ScriptNotify += vm.OnScriptNotify;
                webView.Navigate(new Uri(vm.Url));
                // The popup's own child takes no alignment, so a container the window's size holds
                // the view where its alignment puts it.
                return new Grid { Width = Window.Current.Bounds.Width, Height = Window.Current.Bounds.Height, Children = { webView } };
            });
        }

        public static Task<ApiResult> ShowUniversalGoogleAdAsync(AdCommand command)
        {
            var tcs = new TaskCompletionSource<ApiResult>();
            return DispatcherHelper.ShowInPopupAsync(tcs, () =>
            {
                var webView = new WebView2();
                var vm = new UniversalGoogleAdViewModel();
                // Each ad event raises this class's event first and is then forwarded, so handlers
                // on either class see it.
                vm.Init(webView, command, tcs, null, e =>
                {
                    UniversalGoogleAdEvent?.Invoke(null, e);
                    AdvertisingManager.FireUniversalGoogleAdEvent(e);
                });
                // Nothing navigates here, unlike in ShowGoogleContentAd. The view model holds the
                // view from Init and receives its NavigationCompleted, Loaded and Unloaded events.
                webView.NavigationCompleted += vm.OnNavigationCompleted;
                webView.Loaded += vm.OnWebViewControlLoaded;
                webView.Unloaded += vm.OnWebViewControlUnloaded;
                return webView;
            });
        }
    }
}
