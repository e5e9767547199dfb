/*
 * Prepares the page address and layout values for a content ad shown in a legacy WebView. Init
 * stores the view, task and behavior first. It then ends through Close with an error if setup has
 * not completed or if any of the three ad identifiers is missing. Otherwise it copies size and
 * alignment from the options into bindable properties and builds a query URL for the ad page under
 * the given base address.
 */
using System;
using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SeldaLor.ViewModels
{
    /// <summary>
    /// Googleコンテンツ広告ビューモデル
    /// </summary>
    internal class GoogleContentAdViewModel : BaseGoogleAdViewModel
    {
        /// <summary>
        /// 広告表示横幅
        /// </summary>
        public double AdWidth { get => _adWidth; set => SetProperty(ref _adWidth, value); }
        /// <summary>
        /// 広告表示高さ
        /// </summary>
        public double AdHeight { get => _adHeight; set => SetProperty(ref _adHeight, value); }
        /// <summary>
        /// コントロール横位置
        /// </summary>
        public HorizontalAlignment ControlHorizontalAlignment 
        {
            get => _controlHorizontalAlignment;
            set
            {
                // Returns early when the value is unchanged, so no change notification is raised.
                if (_controlHorizontalAlignment == value)
                    return;

                SetProperty(ref _controlHorizontalAlignment, value);
            }
        }
        /// <summary>
        /// コントロール縦位置
        /// </summary>
        public VerticalAlignment ControlVerticalAlignment
        {
            get => _controlVerticalAlignment;
            set
            {
                if (_controlVerticalAlignment == value)
                    return;

                SetProperty(ref _controlVerticalAlignment, value);
            }
        }

        /// <summary>
        /// These stay NaN until Init copies the option sizes, and they remain NaN when Init exits
        /// early.
        /// </summary>
        private double _adWidth = double.NaN;
        private double _adHeight = double.NaN;
        private HorizontalAlignment _controlHorizontalAlignment;
        private VerticalAlignment _controlVerticalAlignment;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="webView">WebView</param>
        /// <param name="adSenseUri">AdSenseURI</param>
        /// <param name="adClient">data-ad-client</param>
        /// <param name="adSlot">data-ad-slot</param>
        /// <param name="tcs">TCS</param>
        /// <param name="options">広告表示オプション</param>
        /// <param name="behavior">処理</param>
        public void Init(
            WebView webView,
            string adSenseUri,
            string adClient,
            string adSlot,
            TaskCompletionSource<ApiResult> tcs,
            AdContentOptions options,
            Action behavior)
        {
            // These are assigned before any check, so they are set even when Init ends with an
            // error.
            WebView = webView;
            Tcs = tcs;
            Behavior = behavior;
            if (!ApplicationManager2.SetupCompletedSuccessfully)
            {
                Close(ErrorHandler.MakeErrorResult(100));
                return;
            }

            // An empty base address, client or slot ends Init with the same error code, so the
            // result does not show which one was missing.
            if (string.IsNullOrEmpty(adSenseUri)
                || string.IsNullOrEmpty(adClient)
                || string.IsNullOrEmpty(adSlot))
            {
                Close(ErrorHandler.MakeErrorResult(8192));
                return;
            }

            AdWidth = options.Width;
            AdHeight = options.Height;
            ControlHorizontalAlignment = options.HorizontalAlignment;
            ControlVerticalAlignment = options.VerticalAlignment;
        
            // Values are inserted as they are, without encoding. For example, width 300, height
            // 250, slot s and client c give
            // {adSenseUri}/MgGoogleAd.html?width=300&height=250&data_ad_slot=s&data_ad_client=c.
            Url = $"{adSenseUri}/MgGoogleAd.html?width={options.Width}&height={options.Height}&data_ad_slot={adSlot}&data_ad_client={adClient}";
        }
    }
}
