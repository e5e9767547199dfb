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
            var result2 = await HttpHandler.GetNewPlayerTokenAsync();
            if (result2?.Data != null)
            {
                AuthenticationResult authenticationResult = AsyncProcessResult.DeserializeData<AuthenticationResult>(result2);
                UserInfo.AccessToken = authenticationResult.AccessToken;
                UserInfo.LastAccessTokenCreationDate = DateTimeOffset.Now;
            }
            else
            {
                // No player token was stored: the exchange's failure is handed on.
                return result2 != null && !result2.Success ? result2 : AsyncProcessResult.Fail("No player token");
            }

            return result;
        }


    }
}
