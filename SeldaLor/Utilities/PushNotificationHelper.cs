using System.Threading.Tasks;
using Windows.Networking.PushNotifications;

namespace SeldaLor.Utilities
{
    internal static class PushNotificationHelper
    {
        /// <summary>
        /// The push channel URI of this app, or an empty string when no channel can be opened.
        /// </summary>
        public static async Task<string> GetPushUriAsync()
        {
            try
            {
                var channel = await PushNotificationChannelManager.CreatePushNotificationChannelForApplicationAsync();
                return channel.Uri;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
