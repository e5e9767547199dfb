using System;
using System.Threading.Tasks;
using SeldaLor.Services.Apis;
using Windows.Media.Core;
using Windows.UI.Xaml.Media.Imaging;

namespace SeldaLor.Models
{
    /// <summary>
    /// One advertisement as an ad view shows it: an image, a web page or a video.
    /// </summary>
    internal sealed class AdvertisementDisplayItem
    {
        public string AdUnitId { get; set; }

        public Advertisement Ad { get; set; }

        public BitmapImage Source { get; set; }

        public Uri Url { get; set; }

        public MediaSource MediaSource { get; set; }

        public bool IsMedia => MediaSource != null;

        public Action<AdClickEventArgs> ClickHandler { get; set; }

        public Action<AdWebArgs> InAppWebViewHandler { get; set; }

        /// <summary>
        /// Tells the server the advertisement was shown in its unit.
        /// </summary>
        public Task ReportShowAd()
        {
            return new AdApi().ReportShowAdAsync(AdUnitId, Ad?.Id, Ad?.ResourceId);
        }

        /// <summary>
        /// Hands the player's click to ClickHandler and tells the server of it.
        /// </summary>
        public Task Click()
        {
            ClickHandler?.Invoke(new AdClickEventArgs { AdUnit = AdUnitId, AdKey = Ad?.Id });
            return new AdApi().ReportClickAdAsync(AdUnitId, Ad?.Id, string.Empty, Ad?.ResourceId, string.Empty);
        }
    }
}
