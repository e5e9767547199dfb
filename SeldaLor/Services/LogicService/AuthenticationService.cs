/*
 * The authentication requests. Every reply is the platform's JSON envelope: Code "0" is success
 * and Data the payload (a token, a review count or a certification status), which goes to Tag;
 * any other code fails with the server's message.
 */
using System.Globalization;
using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using SeldaLor.Utilities;

namespace SeldaLor.Services.LogicService
{
    /// <summary>
    /// Each public call sends one request through Send and names the registered parser, envelope or
    /// count, that reads the reply.
    /// </summary>
    internal class AuthenticationService : MService
    {
        /// <summary>
        /// nameof makes these keys the strings "ENVELOPE" and "COUNT", so RegisterCommand and each
        /// transport's ParseCommand refer to the same entry.
        /// </summary>
        private const string ENVELOPE = nameof(ENVELOPE);
        private const string COUNT = nameof(COUNT);

        public AuthenticationService()
        {
            RegisterCommand(ENVELOPE, ParseEnvelope);
            RegisterCommand(COUNT, ParseCount);
        }

        public Task<ApiResult> GetTokenAsync(MAuthentication sender, string appKey) =>
            Send(sender, ENVELOPE, "auth/token", false, ("key", appKey));

        public Task<ApiResult> GetPlayerTokenAsync(MAuthentication sender, string appToken) =>
            Send(sender, ENVELOPE, "auth/player", false, ("apptoken", appToken));

        /// <summary>
        /// Goes through the COUNT parser, so a successful result carries the review count in Tag as
        /// an int rather than as text.
        /// </summary>
        public Task<ApiResult> IsRatingReviewAsync(MAuthentication sender, string appKey, string userId) =>
            Send(sender, COUNT, "review/status", true, ("key", appKey), ("userid", userId));

        public Task<ApiResult> RatingReviewAsync(MAuthentication sender, string appKey, string userId) =>
            Send(sender, ENVELOPE, "review", true, ("key", appKey), ("userid", userId));

        /// <summary>
        /// The card type is sent as its enum number in invariant text; for example, a member with
        /// value 2 sends cardtype=2.
        /// </summary>
        public Task<ApiResult> CertificateAsync(MAuthentication sender, CertificationType cardType, string cardId, string realName) =>
            Send(sender, ENVELOPE, "certification", true, ("cardtype", ((int)cardType).ToString(CultureInfo.InvariantCulture)), ("cardid", cardId), ("realname", realName));

        public Task<ApiResult> GetCertificationStatusAsync(MAuthentication sender) =>
            Send(sender, ENVELOPE, "certification/status", true);

        /// <summary>
        /// Method is left at GET, so MTransport puts every parameter, the token, default and sign
        /// ones included, into the query string.
        /// </summary>
        private async Task<ApiResult> Send(MAuthentication sender, string command, string path, bool asPlayer, params (string Key, string Value)[] parameters)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = command;
            transport.Path = path;
            foreach (var (key, value) in parameters)
            {
                // Dictionary.Add throws on a repeated key, so each parameter name may appear only
                // once per call.
                transport.Parameters.Add(key, value);
            }
            // The app token and player token requests name their app or token themselves.
            if (asPlayer)
            {
                transport.TryAddTokenParameter();
            }
            // The default parameters and the signature are added after the call's own parameters
            // and the token, with the signature last of all.
            transport.TryAddDefaultParameters();
            transport.TryAddSignParameter();
            return await transport.RequestAsync().ConfigureAwait(false);
        }

        private ApiResult ParseEnvelope(MTransport transport, object target)
        {
            // Starts out failed, so a target that isn't a string, or JSON that doesn't parse,
            // gives the general failure code with no message and no Tag.
            var result = new ApiResult { ErrorCode = 16777215 };
            if (target is string json && JsonParseHelper.Deserialize(json, out JsonResponse info))
            {
                // Code is compared as text; anything but exactly "0", such as "00" or "1", counts
                // as a failure and keeps the server's message.
                result.ErrorCode = info.Code == "0" ? 0 : 16777215;
                result.ErrorMessage = info.Message;
                if (info.Code == "0")
                {
                    // Data is turned into text, so a null Data leaves Tag null even when the call
                    // succeeds.
                    result.Tag = info.Data?.ToString();
                }
            }
            return result;
        }

        private ApiResult ParseCount(MTransport transport, object target)
        {
            var result = ParseEnvelope(transport, target);
            if (result.ReturnValue)
            {
                // For example, a Tag of "3" becomes 3; a null or non-numeric Tag becomes 0, and a
                // failed result keeps its null Tag.
                result.Tag = int.TryParse(result.Tag as string, out var count) ? count : 0;
            }
            return result;
        }
    }
}
