using System.Collections.Generic;
using System.Xml.Serialization;

namespace SeldaLor.Models
{
    /// <summary>
    /// A payment channel the server offers for one goods key, and where its page opens.
    /// </summary>
    public sealed class ChannelModel
    {
        public string Code { get; set; }

        public string Type { get; set; }

        public string Country { get; set; }

        public string Icon { get; set; }

        public OpenTargetFlag OpenTargetFlag { get; set; }
    }

    public enum OpenTargetFlag
    {
        InAppWebView,
        SystemWebBrowser,
    }

    /// <summary>
    /// The server's pay channel reply (XML): the goods' price and its channels.
    /// </summary>
    public sealed class PayChannelResponse
    {
        public GoodsInfo GoodsInfo { get; set; }

        [XmlArrayItem(nameof(ChannelModel))]
        public List<ChannelModel> Channels { get; set; } = new List<ChannelModel>();
    }

    public sealed class GoodsInfo
    {
        public string Price { get; set; }
    }

    /// <summary>
    /// The server's asset list reply (XML).
    /// </summary>
    public sealed class UpdateAssetsResponse
    {
        [XmlArrayItem(nameof(AssetItem))]
        public List<AssetItem> Assets { get; set; }
    }

    /// <summary>
    /// The server's reply to using an asset (XML): "true" when it was used.
    /// </summary>
    public sealed class UseAssetResponse
    {
        public string Result { get; set; }
    }

    /// <summary>
    /// The data of a store payment status check.
    /// </summary>
    internal sealed class VerifyStatusData
    {
    }
}
