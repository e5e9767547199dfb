/*
 * The platform calls of the managers that answer AsyncProcessResult: they run through
 * MAuthentication and ApplicationManager2 and hand their outcome on in that form.
 */
using System.Threading.Tasks;
using SeldaLor.Models.Persistence;
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core.Common;

namespace SeldaLor.Services.Core.NetWork
{
    internal static class HttpHandler
    {
        /// <summary>
        /// On success the app token is in Description.
        /// </summary>
        public static async Task<AsyncProcessResult> GetTokenAsync()
        {
            var result = AsyncProcessResult.From(await new MAuthentication().GetTokenAsync(ApplicationManager.AppKey).ConfigureAwait(false));
            if (result.Success)
            {
                result.Description = result.Data as string;
            }
            return result;
        }

        /// <summary>
        /// On success Data is the AuthenticationResult's JSON.
        /// </summary>
        public static async Task<AsyncProcessResult> GetNewPlayerTokenAsync()
        {
            return AsyncProcessResult.From(await new MAuthentication().GetPlayerTokenAsync(ApplicationManager.AppInfo.AppToken).ConfigureAwait(false));
        }

        /// <summary>
        /// Keeps the status the server reports, which OpenCertificationAsync hands on.
        /// </summary>
        public static async Task<AsyncProcessResult> GetCertificationStatusAsync()
        {
            var result = AsyncProcessResult.From(await new MAuthentication().GetCertificationStatusAsync().ConfigureAwait(false));
            if (result.Success)
            {
                UserDataPersistence.Instance.CertificationStatus = result.Data as string;
            }
            return result;
        }
    }

    internal static class HelperService
    {
        public static async Task<AsyncProcessResult> IsRatingReviewedAsync()
        {
            return AsyncProcessResult.From(await ApplicationManager2.IsRatingReviewedAsync());
        }

        /// <summary>
        /// Data is the server's record of the review when the player gave one.
        /// </summary>
        public static async Task<AsyncProcessResult> ShowRatingReviewAsync()
        {
            return AsyncProcessResult.From(await ApplicationManager2.ShowRatingReviewAsync());
        }
    }

    internal static class RuntimeHelper
    {
        public static bool IsXboxEnvironment =>
            Utilities.DeviceInfo.Read(() => Windows.System.Profile.AnalyticsInfo.VersionInfo.DeviceFamily == "Windows.Xbox", false);
    }
}
