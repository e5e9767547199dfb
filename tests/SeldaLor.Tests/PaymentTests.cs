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
            Assert.Equal(OpenTargetFlag.InAppWebView, reply.Channels[1].OpenTargetFlag);
        }

        [Fact]
        public async Task AFailedPayChannelReplyIsReported()
        {
            await _platform.InitAsync();

            var result = await new MAsset().GetPayChannelAsync("no-such-goods");

            Assert.False(result.ReturnValue);
            Assert.Null(result.Tag);
        }

        [Fact]
        public async Task AssetsAreListedAndUsedOnce()
        {
            var token = await _platform.InitAsync();
            _platform.Server.AddAsset(token, "order-1", "4.99");
            var api = new MAsset();

            await api.UpdateAssetsAsync();
            var asset = Assert.Single(PaymentManager.AssetsList);
            Assert.Equal(4.99, asset.DigitalGoods.Price);

            Assert.True((await api.UseAssetAsync("order-1")).ReturnValue);
            Assert.Empty(PaymentManager.AssetsList);
            Assert.Equal(3, (await api.UseAssetAsync("order-1")).ErrorCode);
        }
    }
}
