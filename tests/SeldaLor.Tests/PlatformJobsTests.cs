/*
 * Exercises event tracking, image upload and the sharing-channel list against the test server held
 * by the shared platform fixture. Each test first awaits the fixture's initialization, then calls
 * the manager or view model and checks both the returned result and what the server recorded. The
 * nested stream class gives the upload call an in-memory picture with a content type.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SeldaLor.ViewModels;
using Windows.Foundation;
using Windows.Storage.Streams;
using Xunit;

namespace SeldaLor.Tests
{
    /// <summary>
    /// The "platform" collection makes xUnit run these tests one after another, with the same
    /// fixture that the other platform test classes use.
    /// </summary>
    [Collection("platform")]
    public class PlatformJobsTests
    {
        private readonly PlatformFixture _platform;

        /// <summary>
        /// xUnit injects the collection's fixture instance, and every test then reaches the server
        /// through it.
        /// </summary>
        public PlatformJobsTests(PlatformFixture platform)
        {
            _platform = platform;
        }

        [Fact]
        public async Task TrackedEventsReachTheServer()
        {
            await _platform.InitAsync();
            // The tracking session is started before the first event is tracked.
            TrackEventManager.InitSession();

            var result = await TrackEventManager.TrackEventAsync("level_up", "3");

            Assert.True(result.ReturnValue);
            // Checks the server's recorded events as well as the success flag, so a call that
            // reports success but sends nothing still fails.
            Assert.Contains("level_up", _platform.Server.Events);
        }

        [Fact]
        public async Task UploadedImageIsStoredByTheServer()
        {
            await _platform.InitAsync();
            var image = Encoding.UTF8.GetBytes("PNG-BYTES");

            var result = await SharingManager.UploadImageAsync(new ImageStream(image));

            Assert.True(result.ReturnValue);
            // The tag is a slash-separated path whose last segment is the server's file id, so a
            // tag such as "files/abc" gives "abc".
            var fileId = ((string)result.Tag).Split('/').Last();
            Assert.Contains("PNG-BYTES", Encoding.UTF8.GetString(_platform.Server.GetFile(fileId)));
            // A null stream has to come back as a failed result, not as an exception.
            Assert.False((await SharingManager.UploadImageAsync(null)).ReturnValue);
        }

        [Fact]
        public async Task SharingChannelsFollowTheSharingSettings()
        {
            await _platform.InitAsync();
            var vm = new SharingChannelViewModel();
            vm.Initialize();
            // Checks both the channel provider ids and their order: weibo, then wechat.
            Assert.Equal(new[] { "weibo", "wechat" }, vm.Channels.Select(c => c.ProviderId));

            // Closes sharing on the shared app info. A new view model is then built and
            // initialized, so the check runs against a fresh channel list.
            ApplicationManager2.AppInfo.Config.Share.Open = false;
            var closed = new SharingChannelViewModel();
            closed.Initialize();
            Assert.Empty(closed.Channels);
        }

        /// <summary>
        /// A picture picked by the player: bytes with their content type.
        /// </summary>
        private sealed class ImageStream : IRandomAccessStreamWithContentType
        {
            private readonly IRandomAccessStream _inner;

            /// <summary>
            /// Wraps the bytes in a MemoryStream and adapts it to the WinRT random-access stream
            /// interface. Every member except ContentType forwards to that stream.
            /// </summary>
            public ImageStream(byte[] bytes) => _inner = new MemoryStream(bytes).AsRandomAccessStream();

            /// <summary>
            /// Always reports PNG, whatever the bytes are.
            /// </summary>
            public string ContentType => "image/png";
            public bool CanRead => _inner.CanRead;
            public bool CanWrite => _inner.CanWrite;
            public ulong Position => _inner.Position;
            public ulong Size { get => _inner.Size; set => _inner.Size = value; }
            public IRandomAccessStream CloneStream() => _inner.CloneStream();
            public IInputStream GetInputStreamAt(ulong position) => _inner.GetInputStreamAt(position);
            public IOutputStream GetOutputStreamAt(ulong position) => _inner.GetOutputStreamAt(position);
            public void Seek(ulong position) => _inner.Seek(position);
            public IAsyncOperationWithProgress<IBuffer, uint> ReadAsync(IBuffer buffer, uint count, InputStreamOptions options) => _inner.ReadAsync(buffer, count, options);
            public IAsyncOperationWithProgress<uint, uint> WriteAsync(IBuffer buffer) => _inner.WriteAsync(buffer);
            public IAsyncOperation<bool> FlushAsync() => _inner.FlushAsync();
            public void Dispose() => _inner.Dispose();
        }
    }
}
