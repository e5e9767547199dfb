using System;
using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core.Transport;
using SeldaLor.Stubs;
using Xunit;

namespace SeldaLor.Tests
{
    /// <summary>
    /// One stand-in platform server for all tests; the library's requests go to it.
    /// </summary>
    public sealed class PlatformFixture : IDisposable
    {
        public const string AppKey = "test-app";

        public PlatformFixture()
        {
            Server.AddApp(AppKey, "<Share><Open>true</Open><Providers><Provider>weibo</Provider><Provider>wechat</Provider></Providers></Share>");
            MTransport.ServerOverride = Server.Address;
        }

        public PlatformServer Server { get; } = new PlatformServer();

        /// <summary>
        /// Runs the app's init against the server, as SetupAsync does, and returns the token.
        /// </summary>
        public async Task<string> InitAsync()
        {
            // As SetupAsync does before its first request; SetupAsync itself needs a XAML app.
            typeof(ApplicationManager2).GetProperty(nameof(ApplicationManager2.AppKey)).SetValue(null, AppKey);
            MTransport.AppKey = AppKey;
            AccountSession.UserInfo = new UserInfo { Id = "player-1" };
            var result = await new MInitialization().InitializeAsync(AppKey);
            Assert.True(result.ReturnValue);
            return ApplicationManager2.AppInfo.Token.Id;
        }

        public void Dispose() => Server.Dispose();
    }

    [CollectionDefinition("platform")]
    public sealed class PlatformCollection : ICollectionFixture<PlatformFixture>
    {
    }
}
