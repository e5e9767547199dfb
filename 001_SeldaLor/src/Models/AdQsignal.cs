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
    }

    internal sealed class CoupletAdSettingOptions : IAdSettingOptions, ICoupletAdSettingOptionsClass
    {
        public bool DisplayCloseButton { get; set; }

        public CoupletAdSettingOptions()
        {
        }
    }
}
