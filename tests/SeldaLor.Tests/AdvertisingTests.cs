/*
 * Checks that an ad request for a unit the fixture's server knows comes back parsed into an
 * AdUnit. The expected unit holds one image advertisement and the unit's display rules. InitAsync
 * runs first, so the request goes out after the app's init, as in the library.
 */
using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Services.Apis;
using Xunit;

namespace SeldaLor.Tests
{
    [Collection("platform")]
    public class AdvertisingTests
    {
        private readonly PlatformFixture _platform;

        public AdvertisingTests(PlatformFixture platform)
        {
            _platform = platform;
        }

        [Fact]
        public async Task AdListReplyParsesWithItsDisplayRules()
        {
            await _platform.InitAsync();
            _platform.Server.AddAd("unit-1", "ad-1", "https://ads.example/1.png");

            var result = await new AdApi().GetAdAsync("unit-1", true);

            var unit = Assert.IsType<AdUnit>(result.Tag);
            var ad = Assert.Single(unit.Advertisement);
            Assert.Equal("ad-1", ad.Id);
            Assert.Equal(AdResourceType.Image, ad.ResourceType);
            // The ad was added with only its unit, id and image address, yet the parsed unit must
            // carry a refresh time of 30, a close button flag of 1 and a popup time of 0.
            Assert.Equal(30, unit.RefreshTime);
            Assert.Equal(1, unit.IsCloseBtn);
            Assert.Equal(0, unit.PopupTime);
        }
    }
}
