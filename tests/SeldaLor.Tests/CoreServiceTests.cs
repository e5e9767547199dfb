/*
 * Checks that MLog requests turn failures into failed results instead of exceptions. An app key
 * the server doesn't know gives ReturnValue false along with the server's error code and message.
 * A server address where nothing listens also gives a failed result.
 */
using System.Threading.Tasks;
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core.Transport;
using Xunit;

namespace SeldaLor.Tests
{
    [Collection("platform")]
    public class CoreServiceTests
    {
        private readonly PlatformFixture _platform;

        public CoreServiceTests(PlatformFixture platform)
        {
            _platform = platform;
        }

        [Fact]
        public async Task ServerErrorCodesGiveFailedResults()
        {
            var unknownApp = await new MLog().TrackEventAsync("other-app", "x", string.Empty, 1);
            Assert.False(unknownApp.ReturnValue);
            Assert.Equal(16777215, unknownApp.ErrorCode);
            Assert.Equal("unknown app", unknownApp.ErrorMessage);
        }

        [Fact]
        public async Task AnUnreachableServerGivesAFailedResult()
        {
            var server = MTransport.ServerOverride;
            // Port 1 on the loopback address normally has no listener, so the connection is
            // refused quickly instead of waiting on a timeout.
            MTransport.ServerOverride = "http://127.0.0.1:1/";
            try
            {
                var result = await new MLog().LogExceptionAsync(PlatformFixture.AppKey, "boom", "at x");
                Assert.False(result.ReturnValue);
            }
            finally
            {
                // ServerOverride is static and used by every test in the collection, so it is put
                // back even when the assert fails.
                MTransport.ServerOverride = server;
            }
        }
    }
}
