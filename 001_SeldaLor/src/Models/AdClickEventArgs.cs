namespace SeldaLor.Models
{
    public interface IAdSettingOptions
    {
    }
    internal interface IAdClickEventArgsClass
    {
    }
    internal interface IAdCommandClass
    {
    }
    internal interface IBannerAdSettingOptionsClass
    {
    }
    internal interface ICoupletAdSettingOptionsClass
    {
    }
}
