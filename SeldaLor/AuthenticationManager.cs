/*
 * Signs the player in through Xbox, then exchanges that sign-in for a backend player token. The
 * token and its creation time are stored on the persisted UserInfo, whose authentication flag
 * IsSignedIn reads.
 */
using System;
using System.Threading.Tasks;
using Windows.Foundation;

namespace SeldaLor
{
    using SeldaLor.Models;
    using SeldaLor.Models.Persistence;
    using SeldaLor.Services.Core.Common;
    using SeldaLor.Services.Core.NetWork;
    using SeldaLor.XboxServices;

    public sealed class AuthenticationManager
    {
        public static UserInfo UserInfo
        {
            get => UserDataPersistence.Instance.Data; set { UserDataPersistence.Instance.Data = value; }
        }
        public static bool IsSignedIn { get => UserInfo.IsAuthenticate; }

        [return: global::System.Runtime.InteropServices.WindowsRuntime.ReturnsAsync]
        public static async Task<AsyncProcessResult> AuthenticateAsync()
        {
            var result = await XboxHelperService.AuthenticateAsync();
            // When Xbox sign-in fails, no backend token is requested.
            if (!result.Success) return result;
            var tokenResult = await HttpHandler.GetNewPlayerTokenAsync();
            if (tokenResult?.Data != null)
            {
                AuthenticationResult authenticationResult = AsyncProcessResult.DeserializeData<AuthenticationResult>(tokenResult);
                UserInfo.AccessToken = authenticationResult.AccessToken;
                UserInfo.LastAccessTokenCreationDate = DateTimeOffset.Now;
            }
            else
            {
                // No player token was stored: the exchange's failure is handed on.
                return tokenResult != null && !tokenResult.Success ? tokenResult : AsyncProcessResult.Fail("No player token");
            }

            return result;
        }


    }
}
