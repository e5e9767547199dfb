/*
 * Covers app setup, the app token the server issues, forwarding of window open and close events,
 * and the rating-review check. The tests run in the shared "platform" collection. Several of them
 * reset static manager or transport state first, so the result does not depend on what earlier
 * tests left behind.
 */
using System;
using System.Threading.Tasks;
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core.Transport;
using Xunit;

namespace SeldaLor.Tests
{
    [Collection("platform")]
    public class SetupTests
    {
        private readonly PlatformFixture _platform;

        public SetupTests(PlatformFixture platform)
        {
            _platform = platform;
        }

        [Fact]
        public async Task AnUnknownAppIsRefusedAndAnEmptyKeyThrows()
        {
            // The server answers an unknown app key with error code 403. This code comes back in
            // the result rather than as an exception.
            var refused = await new MInitialization().InitializeAsync("no-such-app");
            Assert.Equal(403, refused.ErrorCode);

            // An empty key counts as missing, so setup throws before it makes any request.
            await Assert.ThrowsAsync<ArgumentNullException>(() => ApplicationManager.SetupAsync(string.Empty));
        }

        [Fact]
        public async Task SetupStoresTheAppTokenTheServerIssued()
        {
            // A fresh install, whose setup alone gives the transport the key that signs requests.
            ApplicationManager.AppInfo = new Models.Persistence.AppInfo();
            // With no key set, the app key passed to setup is the only key the transport can use.
            MTransport.AppKey = null;

            var result = await ApplicationManager.SetupAsync(PlatformFixture.AppKey, false);

            Assert.True(result.Success);
            // The token stored on the app info is the one returned in the setup result's
            // description.
            Assert.Equal(result.Description, ApplicationManager.AppInfo.AppToken);
            // The stored token must also be one the server accepts for a refresh.
            Assert.True((await new MInitialization().RefreshTokenAsync(ApplicationManager.AppInfo.AppToken)).ReturnValue);
        }

        [Fact]
        public void OpeningOrClosingAWindowReachesTheGamesInputListener()
        {
            var states = new System.Collections.Generic.List<bool>();
            System.EventHandler<Models.OpenCloseArgs> listener = (sender, e) => states.Add(e.IsOpen);
            ApplicationManager.UnitySetInputEvent += listener;

            ApplicationManager2.FireUnitySetInputEvent(true);
            ApplicationManager2.FireUnitySetInputEvent(false);

            // The listener is removed before the assertion, so it stays off the static event that
            // later tests fire.
            ApplicationManager.UnitySetInputEvent -= listener;
            // Shows that each fire reaches the listener once, in the order it was fired.
            Assert.Equal(new[] { true, false }, states);
        }

        [Fact]
        public async Task RatingCountsAsReviewedOnlyOnceTheServerHasAReview()
        {
            await _platform.InitAsync();
            AccountSession.UserInfo = null;
            // With no signed-in user, the check reports not reviewed.
            Assert.False((await ApplicationManager2.IsRatingReviewedAsync()).ReturnValue);
            AccountSession.UserInfo = new Models.UserInfo { Id = "reviewer" };
            var api = new MAuthentication();

            // A user alone is not enough. The check turns true only after a review for that user
            // has been recorded on the server.
            Assert.False((await ApplicationManager2.IsRatingReviewedAsync()).ReturnValue);
            Assert.True((await api.RatingReviewAsync(PlatformFixture.AppKey, "reviewer")).ReturnValue);
            Assert.True((await ApplicationManager2.IsRatingReviewedAsync()).ReturnValue);
        }
    }
}
