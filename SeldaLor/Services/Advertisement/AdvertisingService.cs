/*
 * Runs the public AdvertisingManager's commands through AdvertisingManager2, by command id, and
 * hands the outcome on as an AsyncProcessResult. RootNavigationService keeps the app's frame and
 * opens the link of an ad toast the player clicked.
 */
using System;
using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using Windows.ApplicationModel.Activation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SeldaLor.Services.Advertisement
{
    internal static class AdvertisingService
    {
        public static async Task<AsyncProcessResult> ShowAd(AdvertisingCommand command)
        {
            // Dispatches on the command id. An unknown id, or show_universal_google_ad whose
            // Parameters is not a UniversalGoogleAdCommand, falls through to the default failure.
            switch (command.Id)
            {
                case "adshow_v2":
                    // Banner and Interstitial map one to one. Every other ad type, including both
                    // couplet sides, becomes Couplet.
                    var adType = command.AdType == AdType.Banner ? AdUnitType.Banner
                        : command.AdType == AdType.Interstitial ? AdUnitType.Interstitial
                        : AdUnitType.Couplet;
                    return AsyncProcessResult.From(await AdvertisingManager2.ShowAd(command.AdFrameUnity, adType, command.Options));
                case "roll_banner_google_ad":
                    return AsyncProcessResult.From(await AdvertisingManager2.ShowGoogleAdBanner(command.AdSenseUri, command.AdClient, command.AdSlot));
                case "table_google_ad":
                    return AsyncProcessResult.From(await AdvertisingManager2.ShowGoogleAdTable(command.AdSenseUri, command.AdClient, command.AdSlot));
                case "couplet_google_ad":
                    // CoupletRight shows the right-hand couplet. Any other ad type shows the left
                    // one.
                    return AsyncProcessResult.From(command.AdType == AdType.CoupletRight
                        ? await AdvertisingManager2.ShowGoogleAdCoupletRight(command.AdSenseUri, command.AdClient, command.AdSlot)
                        : await AdvertisingManager2.ShowGoogleAdCoupletLeft(command.AdSenseUri, command.AdClient, command.AdSlot));
                case "show_new_google_ad":
                    // Options that are null or not GoogleGameAdSettingOptions give a width and
                    // height of 0, which the size options treat as filling the window.
                    var size = command.Options as GoogleGameAdSettingOptions;
                    return AsyncProcessResult.From(await AdvertisingManager2.ShowGoogleAd(command.AdCode, new AdOptions { Width = size?.Width ?? 0, Height = size?.Height ?? 0 }));
                case "show_universal_google_ad" when command.Parameters is UniversalGoogleAdCommand universal:
                    return AsyncProcessResult.From(await AdvertisingManager2.ShowUniversalGoogleAdAsync(new AdCommand
                    {
                        AdUnitId = universal.AdUnitId,
                        ChannelId = universal.ChannelId,
                        Tag = universal.Tag,
                        IsTest = universal.IsTest,
                    }));
                default:
                    return AsyncProcessResult.Fail($"Unknown ad command {command.Id}");
            }
        }
    }

    internal sealed class AdvertisingCommand
    {
        /// <summary>
        /// Static, so every command shares the one exit ad unit held by AdvertisingManager2 rather
        /// than keeping its own.
        /// </summary>
        public static string ExitAdUnitId
        {
            get => AdvertisingManager2.ExitAdUnitId;
            set => AdvertisingManager2.SetupExitAdUnitId(value);
        }

        public string Id { get; set; }

        public AdType AdType { get; set; }

        public string AdFrameUnity { get; set; }

        public IAdSettingOptions Options { get; set; }

        public string AdSenseUri { get; set; }

        public string AdClient { get; set; }

        public string AdSlot { get; set; }

        public string AdCode { get; set; }

        public object Parameters { get; set; }
    }

    internal static class RootNavigationService
    {
        /// <summary>
        /// The link of a clicked ad toast that is waiting for a frame. Only the latest is kept,
        /// because each new activation overwrites it.
        /// </summary>
        private static Uri _pendingToast;

        public static Frame RootFrame { get; set; }

        /// <summary>
        /// When no root frame was set, asks for the current window's content as a Frame, passing
        /// null as the fallback.
        /// </summary>
        public static Frame CurrentFrame => RootFrame ?? Utilities.DeviceInfo.Read(() => Window.Current?.Content as Frame, null);

        /// <summary>
        /// Opens the link of an ad toast clicked before the app had a frame.
        /// </summary>
        public static void ToastAd(Frame frame)
        {
            if (frame == null || _pendingToast == null)
            {
                return;
            }
            var uri = _pendingToast;
            // Cleared before launching, so the same link opens only once even if ToastAd runs
            // again.
            _pendingToast = null;
            // The launch is not awaited, and its result is discarded.
            _ = Windows.System.Launcher.LaunchUriAsync(uri);
        }

        /// <summary>
        /// An ad toast carries its link as the argument; it opens once the app has a frame.
        /// </summary>
        public static void ToastAd(IActivatedEventArgs args)
        {
            // Keeps only toast activations whose argument parses as an absolute URI. Any other
            // activation is ignored.
            if (args is ToastNotificationActivatedEventArgs toast && Uri.TryCreate(toast.Argument, UriKind.Absolute, out var uri))
            {
                _pendingToast = uri;
                // Tries to open the link at once. With no frame yet, it waits until ToastAd is
                // called with a frame.
                ToastAd(CurrentFrame);
            }
        }
    }
}
