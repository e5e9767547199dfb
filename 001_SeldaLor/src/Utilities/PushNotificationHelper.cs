namespace SeldaLor.Utilities
{
    internal static class PushNotificationHelper
    {
    }
}
