namespace SeldaLor.Models
{
    /// <summary>
    /// The payload of a page's openGoogleContentAd command.
    /// </summary>
    internal sealed class GoogleContentAdObject
    {
        public GoogleAdType Type { get; set; }

        public string AdSenseUrl { get; set; }

        public string AdClient { get; set; }

        public string AdSlot { get; set; }
    }

    /// <summary>
    /// The payload of a page's openGoogleGameAd command.
    /// </summary>
    internal sealed class GoogleGameAdObject
    {
        public string AdCode { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }
    }
}
