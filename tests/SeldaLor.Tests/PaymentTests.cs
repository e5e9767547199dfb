/*
 * Checks payment calls against the fixture's server. A pay-channel reply parses into its goods
 * price and its channel codes, in order. Asset updates report only an asset that is new since the
 * last update. Using an asset removes it from PaymentManager.AssetsList, and using it again fails
 * with error code 3 and leaves the list as it is.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Services.Apis;
using Xunit;

namespace SeldaLor.Tests
{
    [Collection("platform")]
    public class PaymentTests
    {
        private readonly PlatformFixture _platform;

        public PaymentTests(PlatformFixture platform)
        {
            _platform = platform;
        }

        [Fact]
        public async Task PayChannelReplyParsesIntoItsModel()
        {
            await _platform.InitAsync();
            _platform.Server.AddGoods("gem_100", "0.99", "microsoft", "paypal");

            var result = await new MAsset().GetPayChannelAsync("gem_100");

            var reply = Assert.IsType<PayChannelResponse>(result.Tag);
            Assert.Equal("0.99", reply.GoodsInfo.Price);
            Assert.Equal(new[] { "microsoft", "paypal" }, reply.Channels.Select(c => c.Code));
        }

        [Fact]
        public async Task AnUpdateNamesOnlyTheAssetReallyAddedAndAnAssetIsUsedOnce()
        {
            var token = await _platform.InitAsync();
            _platform.Server.AddAsset(token, "order-1", "4.99");

            // The first update after the server gained order-1 returns that asset as its Tag, with
            // the price text "4.99" parsed to the number 4.99.
            var added = Assert.IsType<AssetItem>((await PaymentManager.UpdateAssetsAsync(0)).Tag);
            Assert.Equal("order-1", added.Id);
            Assert.Equal(4.99, added.DigitalGoods.Price);

            // A second update with nothing new still succeeds, but its Tag is null.
            var unchanged = await PaymentManager.UpdateAssetsAsync(0);
            Assert.True(unchanged.ReturnValue);
            Assert.Null(unchanged.Tag);

            Assert.True((await PaymentManager.UseAssetAsync("order-1")).ReturnValue);
            Assert.Empty(PaymentManager.AssetsList);
            // The used asset is put back into the list by hand. The second use must then fail with
            // code 3 and leave that entry in place.
            PaymentManager.AssetsList.Add(added);
            Assert.Equal(3, (await PaymentManager.UseAssetAsync("order-1")).ErrorCode);
            Assert.Single(PaymentManager.AssetsList);
        }
    }
}
