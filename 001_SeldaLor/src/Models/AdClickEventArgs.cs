namespace SeldaLor.Models
{
    public interface IAdSettingOptions
    {
    }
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
