/*
 * Shows one interstitial ad and can replace it on a timer. Init first clears old image and file
 * cache entries under CachePath, then GetNextAd fetches the ad unit and sends its first
 * advertisement to the image, web or video display method. Each display method leaves a single
 * item in AdList. Any failed or unusable response goes to Close, which completes Tcs and stops the
 * timer. The timer starts only after the first fetch, and only if Tcs is still open and no video
 * has turned refresh off.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.System;
using Windows.Media.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media.Imaging;
using SeldaLor.Models;
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core.Common;
using SeldaLor.Utilities.Cache;

namespace SeldaLor.ViewModels
{
    internal class InterstitialAdViewModel : BaseAdViewModel, IAdListViewModel
    {
        #region private field

        private DispatcherTimer _timer;
        /// <summary>
        /// Sent inverted as the second argument of GetAdAsync; a display method sets it to false,
        /// so only fetches after an ad has been shown pass true.
        /// </summary>
        private bool _isFirstRequest = true;
        private bool _isRefreshEnable = true;
        /// <summary>
        /// Refresh period in seconds. Every response that passes the type check overwrites it, with
        /// 0 when RefreshTime is not positive.
        /// </summary>
        private int _refreshInterval = 10;

        private ObservableCollection<AdvertisementDisplayItem> _adList = new ObservableCollection<AdvertisementDisplayItem>();
        private int _selectedIndex;

        private Action<AdClickEventArgs> _clickHandler;
        private Action<AdWebArgs> _inAppWebViewHandler;

        #endregion

        #region public field

        public ObservableCollection<AdvertisementDisplayItem> AdList
        {
            get => _adList;
            set
            {
                if (_adList == value)
                    return;
                SetProperty(ref _adList, value);
            }
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (_selectedIndex == value)
                    return;
                SetProperty(ref _selectedIndex, value);
            }
        }

        #endregion

        #region constructors and destructors

        /// <summary>
        /// Stores the handlers before the fetch starts, so the items built by the display methods
        /// capture them.
        /// </summary>
        public void Init(string adUnit, AdUnitType adType,
            TaskCompletionSource<ApiResult> tcs, IAdSettingOptions options,
            Action<AdClickEventArgs> clickHandler, Action<AdWebArgs> inAppWebViewHandler)
        {
            _clickHandler = clickHandler;
            _inAppWebViewHandler = inAppWebViewHandler;
            Init(adUnit, adType, tcs, options);
        }

        #endregion

        #region public methods

        public override async void Init(string adUnit, AdUnitType adType, TaskCompletionSource<ApiResult> tcs,
            IAdSettingOptions options)
        {
            base.Init(adUnit, adType, tcs, options);

            //Clear cache
            List<string> exclusion = new List<string>();
            // The same list is passed to both clears, so it is emptied between them.
            await ImageCache.Instance.ClearAsync(ImageCache.Instance.CacheDuration, CachePath, exclusion);
            exclusion.Clear();
            await FileCache.Instance.ClearAsync(FileCache.Instance.CacheDuration, CachePath, exclusion);

            await GetNextAd();
            // Close completes Tcs, so a failed first fetch never starts the timer. A video ad
            // clears _isRefreshEnable, so it never starts the timer either.
            if (!Tcs.Task.IsCompleted && _isRefreshEnable)
                StartTimer();
        }

        /// <summary>
        /// Disposes only media items' sources before emptying the list. TrySetResult lets repeated
        /// calls run without throwing. It returns true on every call.
        /// </summary>
        public bool Close()
        {
            foreach (var item in AdList)
            {
                if (!item.IsMedia)
                    continue;

                item.MediaSource.Dispose();
                item.MediaSource = null;
            }
            AdList.Clear();
            Tcs.TrySetResult(new ApiResult());
            StopTimer();
            return true;
        }

        public async void ShowProvider()
        {
            await Launcher.LaunchUriAsync(new Uri(@"https://www.provider.example/en/adcenter/principal.html"));
        }

        #endregion

        #region private methods

        private async Task GetNextAd()
        {
            if (string.IsNullOrEmpty(AdUnitId))
            {
                Close();
                return;
            }

            // On the first call the second argument is false, because _isFirstRequest is still
            // true.
            var adResult = await new AdApi().GetAdAsync(AdUnitId, !_isFirstRequest);

            if (!adResult.ReturnValue)
            {
                Close();
                return;
            }

            var data = adResult.Tag as AdUnit;
            if (data == null)
            {
                Close();
                return;
            }

            if (data.Type != AdUnitType.Interstitial)
            {
                Close();
                return;
            }

            // A RefreshTime of 30 gives a 30-second timer. A value of 0 or less stores 0, and
            // StartTimer then leaves the timer stopped.
            if (data.RefreshTime > 0)
                _refreshInterval = data.RefreshTime;
            else
                _refreshInterval = 0;

            // Only the first advertisement is shown; any others are ignored.
            var uiData = data.Advertisement?.FirstOrDefault();
            if (uiData == null)
            {
                Close();
                return;
            }

            switch (uiData.ResourceType)
            {
                case AdResourceType.Image:
                    await ShowImageAd(uiData);
                    break;
                case AdResourceType.Web:
                    ShowWebAd(uiData);
                    break;
                case AdResourceType.Video:
                    await ShowVideoAd(uiData);
                    break;
                default:
                    Close();
                    break;
            }
        }

        private async Task ShowImageAd(Advertisement advertisement)
        {
            var path = advertisement.Source;
            var uri = new Uri(path);
            // Unlike the web and video paths, the list is not cleared first, so the previous image
            // stays until the new one is added.
            var bitmap = await ImageCache.Instance.GetFromCacheAsync(uri, CachePath);

            var item = new AdvertisementDisplayItem
            {
                AdUnitId = AdUnitId,
                Ad = advertisement,
                Source = bitmap,
                ClickHandler = _clickHandler
            };
            AdList.Add(item);

            // With one old item at index 0, the add makes Count 2, so 0 is not 1 and the selection
            // moves to the new item at 1. The old item is then removed and the index reset to 0.
            // With an empty list, Count 1 equals 0 + 1, so the index stays 0.
            var nextIndex = SelectedIndex == AdList.Count - 1 ? 0 : SelectedIndex + 1;
            SelectedIndex = nextIndex;

            _tryRemoveOutdatedItem(item);

            AdUnitEnable = true;
            
            _isFirstRequest = false;
            // This is the last step, so the continuation does not need the UI context.
            await item.ReportShowAd().ConfigureAwait(false);
        }

        private void ShowWebAd(Advertisement advertisement)
        {
            AdList.Clear();
            string uriStr = advertisement.Source;
            var item = new AdvertisementDisplayItem
            {
                AdUnitId = AdUnitId,
                Ad = advertisement,

                Url = new Uri(string.IsNullOrEmpty(uriStr) ? "about:blank" : uriStr),

                ClickHandler = _clickHandler,
                InAppWebViewHandler = _inAppWebViewHandler
            };
            AdList.Add(item);

            var nextIndex = SelectedIndex == AdList.Count - 1 ? 0 : SelectedIndex + 1;
            SelectedIndex = nextIndex;

            _tryRemoveOutdatedItem(item);
            AdUnitEnable = true;
            _isFirstRequest = false;
        }

        private async Task ShowVideoAd(Advertisement advertisement)
        {
            AdList.Clear();

            var path = advertisement.Source;
            var uri = new Uri(path);
            var file = await FileCache.Instance.GetFromCacheAsync(uri, CachePath);
            var item = new AdvertisementDisplayItem
            {
                AdUnitId = AdUnitId,
                Ad = advertisement,
                MediaSource = MediaSource.CreateFromStorageFile(file),
                ClickHandler = _clickHandler
            };
            AdList.Add(item);

            var nextIndex = SelectedIndex == AdList.Count - 1 ? 0 : SelectedIndex + 1;
            SelectedIndex = nextIndex;

            _tryRemoveOutdatedItem(item);

            AdUnitEnable = true;

            // Video turns off refresh for the rest of this view model's life, so a playing video
            // is not replaced by a timer tick.
            _isRefreshEnable = false;
            StopTimer();
            _isFirstRequest = false;
            await item.ReportShowAd().ConfigureAwait(false);
        }

        /// <summary>
        /// Keeps only refItem, disposing the media sources of the removed items.
        /// </summary>
        private void _tryRemoveOutdatedItem(AdvertisementDisplayItem refItem)
        {
            // 当前只保留一个图片广告或只保留一个web广告
            if (AdList.Count <= 1)
                return;

            // ToList takes a snapshot, since removing items from the collection while enumerating
            // it directly would throw.
            foreach (var item in AdList.Where(i => i != refItem).ToList())
            {
                if (item.IsMedia)
                    item.MediaSource.Dispose();

                AdList.Remove(item);
            }
            // Only refItem remains, so index 0 is the only valid selection.
            SelectedIndex = 0;
        }

        /// <summary>
        /// Each tick runs a full fetch. A failure there calls Close, which stops the timer.
        /// </summary>
        private async void _timer_Tick(object sender, object o)
        {
            await GetNextAd();
        }

        private void StartTimer()
        {
            _timer?.Stop();

            if (_refreshInterval <= 0)
                return;

            // The timer and its Tick subscription are created once. Its interval is fixed from
            // _refreshInterval at that point, so a later response with a different RefreshTime
            // does not change it.
            if (_timer == null)
            {
                _timer = new DispatcherTimer
                {
                    Interval = new TimeSpan(0, 0, _refreshInterval)
                };
                _timer.Tick += _timer_Tick;
            }
            _timer.Start();
        }

        private void StopTimer()
        {
            _timer?.Stop();
        }

        #endregion
    }
}
