/*
 * Builds an AdvertisingCommand for each ad request, with a fixed command id, an ad type and the
 * placement fields that request needs. It passes the command to AdvertisingService.ShowAd, then
 * calls RootNavigationService.ToastAd on the current frame before returning the service's result.
 * Every public Show method follows this same build, send, toast order and differs only in the
 * command id and the fields it fills. The exit ad unit id is kept in a static on
 * AdvertisingCommand, so all commands share it and it is not passed per request.
 */
using Windows.UI.Xaml;
using SeldaLor.Models;
using SeldaLor.Services.Advertisement;
using SeldaLor.Services.Core.Common;
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.Activation;
using Windows.Foundation;

namespace SeldaLor
{
    public sealed class AdvertisingManager
    {
        /// <summary>
        /// These events are static, so a subscriber stays attached for the life of the process
        /// until it removes its handler. Handlers attach to AdvertisingManager2's events, which
        /// the shown ads raise.
        /// </summary>
        public static event EventHandler<AdClickEventArgs> ClickBannerAdEvent
        {
            add { AdvertisingManager2.ClickBannerAdEvent += value; }
            remove { AdvertisingManager2.ClickBannerAdEvent -= value; }
        }

        public static event EventHandler<AdClickEventArgs> ClickCoupletAdEvent
        {
            add { AdvertisingManager2.ClickCoupletAdEvent += value; }
            remove { AdvertisingManager2.ClickCoupletAdEvent -= value; }
        }

        public static event EventHandler<AdClickEventArgs> ClickFullScreenAdEvent
        {
            add { AdvertisingManager2.ClickFullScreenAdEvent += value; }
            remove { AdvertisingManager2.ClickFullScreenAdEvent -= value; }
        }

        public static event EventHandler<AdClickEventArgs> ClickFullScreenInterstitalAdEvent
        {
            add { AdvertisingManager2.ClickFullScreenInterstitalAdEvent += value; }
            remove { AdvertisingManager2.ClickFullScreenInterstitalAdEvent -= value; }
        }

        public static event EventHandler<AdClickEventArgs> ClickInterstitialAdEvent
        {
            add { AdvertisingManager2.ClickInterstitialAdEvent += value; }
            remove { AdvertisingManager2.ClickInterstitialAdEvent -= value; }
        }

        /// <summary>
        /// Unlike the click events above, this event carries UniversalGoogleAdEventArgs.
        /// </summary>
        public static event EventHandler<UniversalGoogleAdEventArgs> UniversalGoogleAdEvent;

        internal static void FireUniversalGoogleAdEvent(AdEventArgs e)
        {
            UniversalGoogleAdEvent?.Invoke(null, new UniversalGoogleAdEventArgs { Method = e.Method.ToString(), Param = e.Param });
        }

        /// <summary>
        /// Writes a static on AdvertisingCommand, so a later call replaces the value for all
        /// subsequent commands.
        /// </summary>
        public static void SetupExitAdUnitId(string exitAdUnitId)
        {
            AdvertisingCommand.ExitAdUnitId = exitAdUnitId;
        }

        /// <summary>
        /// The Overload names give each same-named method a distinct Windows Runtime name, and
        /// ReturnsAsync lets WinRT callers see the Task as an async operation.
        /// </summary>
        [Windows.Foundation.Metadata.Overload("ShowAd1")]
        [return: global::System.Runtime.InteropServices.WindowsRuntime.ReturnsAsync]
        public static async Task<AsyncProcessResult> ShowAd(string adUnitId)
        {
            // Defaults the placement to a banner.
            return (await ShowAd(adUnitId, AdType.Banner));
        }

        [Windows.Foundation.Metadata.Overload("ShowAd2")]
        [return: global::System.Runtime.InteropServices.WindowsRuntime.ReturnsAsync]
        public static async Task<AsyncProcessResult> ShowAd(string adUnitId, AdType adType)
        {
            // All three ShowAd overloads use the id adshow_v2; only the ad type, the unit id and,
            // in the third overload, the options vary.
            var command = new AdvertisingCommand
            {
                Id = "adshow_v2",
                AdType = adType,
                AdFrameUnity = adUnitId
            };

            var result = await AdvertisingService.ShowAd(command);

            // Runs whether or not the result reports success; it is skipped only if ShowAd throws.
            ToastAd(RootNavigationService.CurrentFrame);

            return result;
        }

        [Windows.Foundation.Metadata.Overload("ShowAd3")]
        [return: global::System.Runtime.InteropServices.WindowsRuntime.ReturnsAsync]
        public static async Task<AsyncProcessResult> ShowAd(string adUnitId, AdType adType, IAdSettingOptions options)
        {
            // Builds the same command as the two-argument overload, plus the caller's options.
            var command = new AdvertisingCommand
            {
                Id = "adshow_v2",
                AdType = adType,
                AdFrameUnity = adUnitId,
                Options = options
            };

            var result = await AdvertisingService.ShowAd(command);

            ToastAd(RootNavigationService.CurrentFrame);

            return result;
        }

        [return: global::System.Runtime.InteropServices.WindowsRuntime.ReturnsAsync]
        public static async Task<AsyncProcessResult> ShowGoogleAdBanner(string adSenseUri = null, string adClient = null, string adSlot = null)
        {
            // The three AdSense arguments default to null and are copied into the command
            // unchanged, null included.
            var command = new AdvertisingCommand
            {
                Id = "roll_banner_google_ad",
                AdType = AdType.Banner,
                AdSenseUri = adSenseUri,
                AdClient = adClient,
                AdSlot = adSlot
            };

            var result = await AdvertisingService.ShowAd(command);

            ToastAd(RootNavigationService.CurrentFrame);

            return result;
        }

        [return: global::System.Runtime.InteropServices.WindowsRuntime.ReturnsAsync]
        public static async Task<AsyncProcessResult> ShowGoogleAdTable(string adSenseUri = null, string adClient = null, string adSlot = null)
        {
            // The table placement is sent with the Interstitial ad type.
            var command = new AdvertisingCommand
            {
                Id = "table_google_ad",
                AdType = AdType.Interstitial,
                AdSenseUri = adSenseUri,
                AdClient = adClient,
                AdSlot = adSlot
            };

            var result = await AdvertisingService.ShowAd(command);

            ToastAd(RootNavigationService.CurrentFrame);

            return result;
        }

        [return: global::System.Runtime.InteropServices.WindowsRuntime.ReturnsAsync]
        public static async Task<AsyncProcessResult> ShowGoogleAdCoupletLeft(string adSenseUri = null, string adClient = null, string adSlot = null)
        {
            // Left and right couplets share the id couplet_google_ad, so AdType alone tells the
            // two sides apart.
            var command = new AdvertisingCommand
            {
                Id = "couplet_google_ad",
                AdType = AdType.CoupletLeft,
                AdSenseUri = adSenseUri,
                AdClient = adClient,
                AdSlot = adSlot
            };

            var result = await AdvertisingService.ShowAd(command);

            ToastAd(RootNavigationService.CurrentFrame);

            return result;
        }
        [return: global::System.Runtime.InteropServices.WindowsRuntime.ReturnsAsync]
        public static async Task<AsyncProcessResult> ShowGoogleAdCoupletRight(string adSenseUri = null, string adClient = null, string adSlot = null)
        {
            var command = new AdvertisingCommand
            {
                Id = "couplet_google_ad",
                AdType = AdType.CoupletRight,
                AdSenseUri = adSenseUri,
                AdClient = adClient,
                AdSlot = adSlot
            };

            var result = await AdvertisingService.ShowAd(command);

            ToastAd(RootNavigationService.CurrentFrame);

            return result;
        }

        [return: global::System.Runtime.InteropServices.WindowsRuntime.ReturnsAsync]
        public static async Task<AsyncProcessResult> ShowGoogleAd(string adCode, GoogleGameAdSettingOptions options)
        {
            // No AdType is assigned here, so the command carries the property's default value.
            var command = new AdvertisingCommand
            {
                Id = "show_new_google_ad",
                AdCode = adCode,
                Options = options
            };

            var result = await AdvertisingService.ShowAd(command);

            ToastAd(RootNavigationService.CurrentFrame);

            return result;
        }

        [return: global::System.Runtime.InteropServices.WindowsRuntime.ReturnsAsync]
        public static async Task<AsyncProcessResult> ShowUniversalGoogleAdAsync(UniversalGoogleAdCommand command)
        {
            // The caller's command is wrapped whole in Parameters instead of being copied into
            // separate fields.
            var _command = new AdvertisingCommand
            {
                Id = "show_universal_google_ad",
                Parameters = command
            };

            var result = await AdvertisingService.ShowAd(_command);

            ToastAd(RootNavigationService.CurrentFrame);

            return result;
        }

        /// <summary>
        /// A null frame is passed straight through to RootNavigationService.ToastAd.
        /// </summary>
        private static void ToastAd(Windows.UI.Xaml.Controls.Frame frame = null) => RootNavigationService.ToastAd(frame);

        /// <summary>
        /// Entry point for activation. RootFrame is set from the window content first, and becomes
        /// null when that content is not a Frame. Only then do the activation args go to the toast
        /// logic.
        /// </summary>
        public static void ToastAd(IActivatedEventArgs args)
        {
            RootNavigationService.RootFrame = Window.Current.Content as Windows.UI.Xaml.Controls.Frame;
            RootNavigationService.ToastAd(args);
        }
    }
}
