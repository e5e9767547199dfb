/*
 * Declares sealed ad model classes for click arguments, commands and display settings. The
 * primary, secondary, tertiary, banner and couplet settings classes each carry a single
 * DisplayCloseButton flag.
 */
using SeldaLor.Services.Core.Common;
using System.Runtime.Serialization;

namespace SeldaLor.Models
{
    public sealed class AdClickEventArgs : IAdClickEventArgsClass
    {
        public AdClickEventArgs()
        {
        }

        public string AdUnit { get; set; }

        public string AdKey { get; set; }
    }

    /// <summary>
    /// Under DataContractSerializer, a DataContract type serializes only members marked DataMember.
    /// </summary>
    [DataContract]
    internal sealed class AdCommand : IAdCommandClass
    {
        public AdCommand()
        {
        }

        [DataMember]
        public string AdUnitId { get; set; }

        [DataMember]
        public string ChannelId { get; set; }

        [DataMember]
        public AdBreakType AdType { get; set; }

        [DataMember]
        public string Tag { get; set; }

        [DataMember]
        public bool IsTest { get; set; }
    }

    internal sealed class AdSettingOptionsPrimary : IAdSettingOptions
    {
        /// <summary>
        /// Defaults to false until a caller sets it.
        /// </summary>
        public bool DisplayCloseButton { get; set; }

        public AdSettingOptionsPrimary()
        {
        }
    }

    internal sealed class AdSettingOptionsSecondary : IAdSettingOptions
    {
        public bool DisplayCloseButton { get; set; }

        public AdSettingOptionsSecondary()
        {
        }
    }

    internal sealed class AdSettingOptionsTertiary : IAdSettingOptions
    {
        public bool DisplayCloseButton { get; set; }

        public AdSettingOptionsTertiary()
        {
        }
    }

    /// <summary>
    /// Implements both the shared settings interface and the banner-specific one, so one instance
    /// fits either kind of parameter.
    /// </summary>
    internal sealed class BannerAdSettingOptions : IAdSettingOptions, IBannerAdSettingOptionsClass
    {
        public bool DisplayCloseButton { get; set; }

        public Windows.UI.Xaml.HorizontalAlignment HorizontalAlignment { get; set; }

        public Windows.UI.Xaml.VerticalAlignment VerticalAlignment { get; set; }
    }

    internal sealed class CoupletAdSettingOptions : IAdSettingOptions, ICoupletAdSettingOptionsClass
    {
        public bool DisplayCloseButton { get; set; }

        public CoupletDisplayMode CoupletDisplayMode { get; set; }

        public Windows.UI.Xaml.VerticalAlignment VerticalAlignment { get; set; }

        public CoupletAdSettingOptions()
        {
        }
    }
}
