namespace SeldaLor.Models
{
    /// <summary>
    /// A sharing provider on the sharing page and its localized description.
    /// </summary>
    internal sealed class ChannelItem
    {
        public string ProviderId { get; set; }

        public string Desc { get; set; }
    }

    /// <summary>
    /// The sharing page's reply: Status "1" when the share went out.
    /// </summary>
    internal sealed class ShareResponse
    {
        public string Status { get; set; }
    }
}
