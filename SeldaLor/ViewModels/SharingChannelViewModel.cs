/*
 * Lists the sharing channels that the app configuration enables and, when the player clicks one,
 * builds the share request URL and moves the frame to the sharing page. The navigation parameter
 * supplies the share content, the frame, a callback and a completion source. The callback, frame
 * and completion source are passed on unchanged to the sharing page, so the same completion source
 * is finished either here, as a cancellation, or there, with the share outcome.
 */
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using SeldaLor.Utilities;
using SeldaLor.ViewModels.Core;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using System.Threading.Tasks;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace SeldaLor.ViewModels
{
    internal class SharingChannelViewModel : BaseViewModel
    {
        public ObservableCollection<ChannelItem> Channels { get; set; } = new ObservableCollection<ChannelItem>();

        private SharingCommand2 _shareObject;
        private Action _callback;
        private Frame _navigateFrame;
        private TaskCompletionSource<ApiResult> _tcs;

        /// <summary>
        /// Initialize runs even when the parameter is not a SharingChannelNavigationParam, in which
        /// case the earlier field values stay as they were.
        /// </summary>
        public override void OnNavigatedTo(NavigationMode e, object param, Type sourcePageType)
        {
            base.OnNavigatedTo(e, param, sourcePageType);
            if (param is SharingChannelNavigationParam navParam)
            {
                _shareObject = navParam.ShareObject;
                _navigateFrame = navParam.CurrentFrame;
                _callback = navParam.Callback;
                _tcs = navParam.Tcs;
            }
            Initialize();
        }

        internal void Initialize()
        {
            // Channels stays empty when setup failed or when the share configuration is absent or
            // not open, so the page then shows no channels.
            if (!ApplicationManager2.SetupCompletedSuccessfully)
            {
                return;
            }
            if (ApplicationManager2.AppInfo == null
                || ApplicationManager2.AppInfo.Config == null
                || ApplicationManager2.AppInfo.Config.Share == null
                || !ApplicationManager2.AppInfo.Config.Share.Open)
            {
                return;
            }

            foreach (string providerId in ApplicationManager2.AppInfo.Config.Share.Providers)
            {
                // Each provider id becomes one item whose Desc is looked up under "ShareId_" plus
                // the id, so an id "x" reads the resource "ShareId_x". Repeated ids give repeated
                // items.
                Channels.Add(new ChannelItem
                {
                    ProviderId = providerId,
                    Desc = ResourceLoaderHelper.GetString($"ShareId_{providerId}")
                });
            }
        }

        public void Close()
        {
            FireCallback();
        }

        /// <summary>
        /// Cancelling shows a three-second toast, runs the callback and then completes the awaited
        /// task with the UserCannel error. TrySetResult makes this have no effect on a task that is
        /// already complete.
        /// </summary>
        private void FireCallback()
        {
            ToastHelper.ShowToast(ResourceLoaderHelper.GetString("TipsCancelSharing"), TimeSpan.FromSeconds(3));
            _callback?.Invoke();
            _tcs.TrySetResult(ErrorHandler.MakeErrorResult(ErrorCode.UserCannel));
        }

        public void SelectChannel(object sender, ItemClickEventArgs e)
        {
            var clickedItem = e.ClickedItem;
            if (!(clickedItem is ChannelItem channel))
            {
                return;
            }
            if (!ApplicationManager2.SetupCompletedSuccessfully)
            {
                return;
            }

            // The URL is built when the item is clicked, so its timestamp reflects the time of the
            // click.
            string url = BuildUrl(channel);
            var navParam = new SharingNavigationParam
            {
                Url = url,
                Tcs = _tcs,
                Callback = _callback,
                CurrentFrame = _navigateFrame
            };
            // Nothing happens when no frame was supplied.
            _navigateFrame?.Navigate(typeof(Controls.Sharing.SharingPage), navParam);
        }

        /// <summary>
        /// Each share field is escaped with Uri.EscapeDataString, and a null field becomes empty.
        /// For example, a Title of "a b&amp;c" is sent as "a%20b%26c". The tag and token are
        /// appended as they are, and the timestamp is Unix milliseconds formatted with the
        /// invariant culture.
        /// </summary>
        private string BuildUrl(ChannelItem channel)
        {
            long timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            var sb = new StringBuilder();
            sb.Append("https://api.gameplatform.example/thirdlogin/share?");
            sb.Append($"tag={channel.ProviderId}");
            sb.Append($"&title={Uri.EscapeDataString(_shareObject.Title ?? string.Empty)}");
            sb.Append($"&content={Uri.EscapeDataString(_shareObject.Content ?? string.Empty)}");
            sb.Append($"&link={Uri.EscapeDataString(_shareObject.LinkUrl ?? string.Empty)}");
            sb.Append($"&image_url={Uri.EscapeDataString(_shareObject.ImageUrl ?? string.Empty)}");
            sb.Append($"&token={ApplicationManager2.AppInfo.Token.Id}");
            sb.Append($"&timestamp={timestamp.ToString(CultureInfo.InvariantCulture)}");
            return sb.ToString();
        }
    }
}
