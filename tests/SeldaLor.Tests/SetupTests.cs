using System;
using System.Threading.Tasks;
using SeldaLor.Services.Apis;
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
        public async Task InitOnTheServerFillsAppInfoWithItsToken()
        {
            var token = await _platform.InitAsync();

            Assert.True(ApplicationManager2.SetupCompletedSuccessfully);
            Assert.False(string.IsNullOrEmpty(token));
            Assert.True((await new MInitialization().RefreshTokenAsync(token)).ReturnValue);
            Assert.False((await new MInitialization().RefreshTokenAsync("unknown")).ReturnValue);
        }

        [Fact]
        public async Task AnUnknownAppIsRefusedAndAnEmptyKeyThrows()
        {
            var refused = await new MInitialization().InitializeAsync("no-such-app");
            Assert.Equal(403, refused.ErrorCode);

            await Assert.ThrowsAsync<ArgumentNullException>(() => ApplicationManager.SetupAsync(string.Empty));
        }

        [Fact]
        public async Task SetupStoresTheAppTokenTheServerIssued()
        {
            var result = await ApplicationManager.SetupAsync(PlatformFixture.AppKey, false);

            Assert.True(result.Success);
            Assert.Equal(result.Description, ApplicationManager.AppInfo.AppToken);
            Assert.True((await new MInitialization().RefreshTokenAsync(ApplicationManager.AppInfo.AppToken)).ReturnValue);
        }

        [Fact]
        public async Task RatingCountsAsReviewedOnlyOnceTheServerHasAReview()
        {
            await _platform.InitAsync();
            AccountSession.UserInfo = new Models.UserInfo { Id = "reviewer" };
            var api = new MAuthentication();

            Assert.False((await ApplicationManager2.IsRatingReviewedAsync()).ReturnValue);
            Assert.True((await api.RatingReviewAsync(PlatformFixture.AppKey, "reviewer")).ReturnValue);
            Assert.True((await ApplicationManager2.IsRatingReviewedAsync()).ReturnValue);
        }
    }
}
