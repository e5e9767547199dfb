/*
 * Declares ad-side interfaces: most are empty, two carry string properties, and IAdSettingOptions,
 * the only public one, is the type ShowAd takes for its options.
 */
namespace SeldaLor.Models
{
    internal interface IAdTasksClass
    {
    }
    internal interface IAdTaskClass
    {
    }
    internal interface IAdWebArgsClass
    {
    }
    internal interface IAdOpenCloseArgsClass
    {
    }
    internal interface IAdUnitClass
    {
    }
    internal interface IAdvertisementClass
    {
    }
    public interface IAdSettingOptions
    {
    }
    /// <summary>
    /// Both properties are read-write, so an implementer must give each a setter as well as a
    /// getter.
    /// </summary>
    internal interface IAdClickEventArgsClass
    {
        string AdUnit { get; set; }

        string AdKey { get; set; }
    }
    internal interface IAdCommandClass
    {
        string AdUnitId { get; set; }

        string ChannelId { get; set; }
    }
    internal interface IBannerAdSettingOptionsClass
    {
    }
    internal interface ICoupletAdSettingOptionsClass
    {
    }
}
