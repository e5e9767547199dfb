/*
 * Stand-in for Xbox Live sign-in, which can't be had here: this machine's user is signed in as the
 * Xbox player, and the player's record is marked authenticated so the player-token exchange runs.
 */
using System;
using System.Threading.Tasks;
using SeldaLor.Services.Core.Common;

namespace SeldaLor.XboxServices
{
    internal static class XboxHelperService
    {
        public static Task<AsyncProcessResult> AuthenticateAsync()
        {
            var user = AuthenticationManager.UserInfo;
            user.Account = Environment.UserName;
            user.IsAuthenticate = true;
            return Task.FromResult(AsyncProcessResult.SuccessResult);
        }
    }
}
