namespace SeldaLor.Services.Advertisement
{
    internal static class AdvertisingService
    {
    }
    internal sealed class AdvertisingCommand
    {
    }
    internal static class RootNavigationService
    {
    }
}
