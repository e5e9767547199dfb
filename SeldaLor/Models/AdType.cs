namespace SeldaLor.Models
{
    /// <summary>
    /// The ad kinds a game asks AdvertisingManager for.
    /// </summary>
    public enum AdType
    {
        Banner,
        Interstitial,
        CoupletLeft,
        CoupletRight,
    }

    /// <summary>
    /// The ad kinds of an ad unit and of a page's openAd command.
    /// </summary>
    public enum AdUnitType
    {
        Interstitial,
        Banner,
        Couplet,
        FullScreenInterstitial,
        FullScreen,
        ExistScreen,
    }

    /// <summary>
    /// The moments a universal Google ad is shown at.
    /// </summary>
    internal enum AdBreakType
    {
        PreRoll,
        Start,
        Pause,
        Next,
        Browse,
        Reward,
    }

    /// <summary>
    /// The events an ad page reports back.
    /// </summary>
    internal enum AdEventType
    {
        AdBreakDone,
    }

    internal enum GoogleAdType
    {
        Banner,
        Table,
        CoupletLeft,
        CoupletRight,
    }

    public enum AdResourceType
    {
        Image,
        Web,
        Video,
    }

    internal enum CoupletDisplayMode
    {
        Both,
        Left,
        Right,
    }
}
