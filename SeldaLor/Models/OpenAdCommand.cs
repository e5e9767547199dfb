/*
 * The openAd payload: the ad type and unit to show, its alignment, the couplet mode, and whether
 * to show a close button or continue login.
 */
using Windows.UI.Xaml;

namespace SeldaLor.Models
{
    /// <summary>
    /// The payload of a page's openAd command.
    /// </summary>
    internal sealed class OpenAdCommand
    {
        public AdUnitType AdType { get; set; }

        public string AdUnit { get; set; }

        public bool DisplayCloseButton { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public VerticalAlignment VerticalAlignment { get; set; }

        public CoupletDisplayMode CoupletMode { get; set; }

        public bool ContinueLogin { get; set; }
    }
}
