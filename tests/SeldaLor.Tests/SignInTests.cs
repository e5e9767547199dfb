/*
 * Drives sign-up and sign-in through the view model and exchanges an Xbox sign-in for a player
 * token. The view model reports the outcome by completing its task completion source, and it
 * reports validation or server errors by turning on its tips flag. The tests await that task with
 * a timeout or poll the flag, so a missing outcome fails the test instead of hanging it.
 */
using System;
using System.Threading.Tasks;
using SeldaLor.Services.Core.Common;
using SeldaLor.ViewModels;
using Xunit;

namespace SeldaLor.Tests
{
    [Collection("platform")]
    public class SignInTests
    {
        private readonly PlatformFixture _platform;

        public SignInTests(PlatformFixture platform)
        {
            _platform = platform;
        }

        [Fact]
        public async Task SignUpRefusesInvalidInputAndSignsUpAValidAccount()
        {
            await _platform.InitAsync();
            var vm = new SignInViewModel { Tcs = new TaskCompletionSource<ApiResult>() };

            // The four invalid cases are an empty account, an account that begins with a digit, a
            // short password and an unchecked agreement. Each one must turn on the tips flag.
            foreach (var (account, password, agreed) in new[] { ("", "secret1", true), ("1abc", "secret1", true), ("player_a", "short", true), ("player_a", "secret1", false) })
            {
                vm.SignUpAccount = account;
                vm.SignUpPassword = password;
                vm.IsAgreementChecked = agreed;
                vm.SignUp();
                Assert.True(vm.IsTipsEnable, account + "/" + password);
            }

            // After the loop the fields still hold the last case: "player_a" and "secret1".
            // Checking the agreement alone therefore makes that input valid.
            vm.IsAgreementChecked = true;
            vm.SignUp();

            // The 10-second limit turns a sign-up that never completes into a timeout.
            var result = await vm.Tcs.Task.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.True(result.ReturnValue);
            Assert.False(vm.IsTipsEnable);
            Assert.Equal("player_a", AccountSession.UserInfo.Account);
        }

        [Fact]
        public async Task SignInWithAWrongPasswordShowsTheErrorAndDoesNotEnd()
        {
            await _platform.InitAsync();
            // Creates the account first, so that only the password can cause the first sign-in to
            // fail.
            await AccountSession.NormalSignUpAsync("player_b", "secret2");
            var vm = new SignInViewModel { Tcs = new TaskCompletionSource<ApiResult>(), Account = "player_b", Password = "wrong-pass" };

            vm.SignIn();
            await WaitUntil(() => vm.IsTipsEnable);
            // A failed sign-in shows the tip but leaves the task open, so the same view model can
            // try again.
            Assert.False(vm.Tcs.Task.IsCompleted);

            vm.Password = "secret2";
            vm.SignIn();
            Assert.True((await vm.Tcs.Task.WaitAsync(TimeSpan.FromSeconds(10))).ReturnValue);
        }

        [Fact]
        public async Task XboxSignInIsExchangedForAPlayerToken()
        {
            Assert.True((await ApplicationManager.SetupAsync(PlatformFixture.AppKey, false)).Success);
            // The user info is reset, so the access token checked below can only come from this
            // authentication.
            AuthenticationManager.UserInfo = new Models.UserInfo();

            var result = await AuthenticationManager.AuthenticateAsync();

            Assert.True(result.Success);
            Assert.False(string.IsNullOrEmpty(AuthenticationManager.UserInfo.AccessToken));
            Assert.True(AuthenticationManager.IsSignedIn);

            var appToken = ApplicationManager.AppInfo.AppToken;
            // A token the server rejects must make authentication fail. The real token is put back
            // afterwards for the tests that follow.
            ApplicationManager.AppInfo.AppToken = "expired";
            Assert.False((await AuthenticationManager.AuthenticateAsync()).Success);
            ApplicationManager.AppInfo.AppToken = appToken;
        }

        /// <summary>
        /// Polls the condition up to 100 times at 50 ms intervals, about 5 seconds in all. It then
        /// asserts the condition once more, so a timeout shows up as a failed assertion.
        /// </summary>
        private static async Task WaitUntil(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
            {
                await Task.Delay(50);
            }
            Assert.True(condition());
        }
    }
}
