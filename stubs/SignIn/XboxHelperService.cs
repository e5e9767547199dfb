/*
 * Stand-in for Xbox Live sign-in, which can't be had here: no Xbox user ever signs in, so
 * AuthenticateAsync always reports a failed sign-in.
 */
using System.Threading.Tasks;
using SeldaLor.Services.Core.Common;

namespace SeldaLor.XboxServices
{
    internal static class XboxHelperService
    {
        public static Task<AsyncProcessResult> AuthenticateAsync()
        {
            return Task.FromResult(AsyncProcessResult.Fail("Xbox Live sign-in is not available"));
        }
    }
}
