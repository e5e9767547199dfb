/*
 * Sends the app's and the player's authentication calls to AuthenticationService: the app token,
 * the player token, the rating review record and the real-name certification.
 */
using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.LogicService;

namespace SeldaLor.Services.Apis
{
    // ReSharper disable once InconsistentNaming
    internal class MAuthentication : AsyncObject
    {
        public MAuthentication()
        {
            Host = ApiConstSettings.MgHost;
        }

        private static AuthenticationService Service => MServiceManager.GetService<AuthenticationService>();

        public async Task<ApiResult> GetTokenAsync(string appKey) => await Service.GetTokenAsync(this, appKey).ConfigureAwait(false);

        public async Task<ApiResult> GetPlayerTokenAsync(string appToken) => await Service.GetPlayerTokenAsync(this, appToken).ConfigureAwait(false);

        /// <summary>
        /// Tag holds the number of reviews the server has for the player.
        /// </summary>
        public async Task<ApiResult> IsRatingReviewAsync(string appKey, string userId) => await Service.IsRatingReviewAsync(this, appKey, userId).ConfigureAwait(false);

        public async Task<ApiResult> RatingReviewAsync(string appKey, string userId) => await Service.RatingReviewAsync(this, appKey, userId).ConfigureAwait(false);

        public async Task<ApiResult> CertificateAsync(CertificationType cardType, string cardId, string realName) => await Service.CertificateAsync(this, cardType, cardId, realName).ConfigureAwait(false);

        /// <summary>
        /// Tag holds the certification status the server reports.
        /// </summary>
        public async Task<ApiResult> GetCertificationStatusAsync() => await Service.GetCertificationStatusAsync(this).ConfigureAwait(false);
    }
}
