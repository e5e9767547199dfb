/*
 * Runs one full-screen interstitial ad. Init clears expired cached images and files, fetches an ad
 * for the unit and shows it as an image, web page or video item in AdList, and the caller's
 * TaskCompletionSource completes when the ad is closed or cannot be shown. Three DispatcherTimers
 * share the view-model state: a refresh timer that fetches a replacement ad, a one-second close
 * countdown that ends the ad after CloseTimeInterval seconds, and a one-second skip countdown that
 * enables Close and the skip button after SkipTimerInterval seconds. A video ad turns refreshing
 * off for the rest of the screen's life.
 */
using SeldaLor.Models;
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core.Common;
using SeldaLor.Utilities;
using SeldaLor.Utilities.Cache;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Media.Core;
using Windows.Storage;
using Windows.System;
using Windows.UI.Xaml;

namespace SeldaLor.ViewModels
{
    class FullScreenInterstitialAdViewModel : BaseAdViewModel, IAdListViewModel
    {
        DispatcherTimer _refreshTimer;
        /// <summary>
        /// Seconds in the close countdown; each one-second tick takes one off, so the label runs
        /// from 00:40 down to 00:00.
        /// </summary>
        const int CloseTimeInterval = 40;
        DispatcherTimer _closeTimer;
        /// <summary>
        /// Seconds before skipping is allowed, shown as 10s, 9s and so on.
        /// </summary>
        const int SkipTimerInterval = 10;
        DispatcherTimer _skipTimer;
        /// <summary>
        /// Gates Close: it stays false until StopSkipTimer runs, either when the skip countdown
        /// ends or through StopCloseTimer.
        /// </summary>
        bool _isTipsEnable;
        bool _isSkipTipsVisible;
        bool _isSkipIconVisible;
        bool _isCloseTipsVisible;
        int _selectedIndex;
        Action<AdClickEventArgs> _clickHandler;
        Action<AdWebArgs> _inAppWebViewHandler;
        public void Init(string adUnit, AdUnitType adType, TaskCompletionSource<ApiResult> tcs, IAdSettingOptions options, 
            Action<AdClickEventArgs> clickHandler, Action<AdWebArgs> inAppWebViewHandler)
        {
            // The handlers are stored before the overridden Init runs, because the display items
            // built during GetNextAd copy them.
            _clickHandler = clickHandler;
            _inAppWebViewHandler = inAppWebViewHandler;
            Init(adUnit, adType, tcs, options);
        }
        /// <summary>
        /// As async void it cannot be awaited; callers learn the outcome only through Tcs.
        /// </summary>
        public override async void Init(string adUnit, AdUnitType adType, TaskCompletionSource<ApiResult> tcs, IAdSettingOptions options)
        {
            base.Init(adUnit, adType, tcs, options);
            // 清除缓存
            var cachePathList = new List<string>();
            await ImageCache.Instance.ClearAsync(ImageCache.Instance.CacheDuration, CachePath, cachePathList);
            // The same list is emptied before it is reused for the file cache.
            cachePathList.Clear();
            await FileCache.Instance.ClearAsync(FileCache.Instance.CacheDuration, CachePath, cachePathList);
            await GetNextAd();
            // A failed fetch goes through StopCloseTimer, which completes Tcs, so no timers start
            // then. _isRefreshEnable is read after the fetch, so a video ad, which clears it, gets
            // only the skip countdown and no refresh or close countdown.
            if (!Tcs.Task.IsCompleted)
            {
                if (_isRefreshEnable)
                {
                    StartRefreshTimer();
                    StartCloseTimer();
                }
                StartSkipTimer();
            }
        }
        /// <summary>
        /// Seconds between refreshes, taken from the unit's RefreshTime, where 0 means no refresh.
        /// It sets the timer interval only when the refresh timer is first created.
        /// </summary>
        int _refreshInterval = 10;
        private async Task GetNextAd()
        {
            if (!string.IsNullOrEmpty(AdUnitId))
            {
                // Passes true on every request after the first shown ad, since _isFirstRequest is
                // cleared only once an ad is displayed.
                var result = await new AdApi().GetAdAsync(AdUnitId, !_isFirstRequest);
                if (!result.ReturnValue)
                {
                    // Each unusable response goes through StopCloseTimer, which ends the skip
                    // countdown first so that Close succeeds and completes Tcs. During a refresh
                    // this also closes the ad already on screen.
                    StopCloseTimer();
                    return;
                }
                if (!(result.Tag is AdUnit items))
                {
                    StopCloseTimer();
                    return;
                }
                if (items.Type != AdUnitType.FullScreenInterstitial)
                {
                    StopCloseTimer();
                    return;
                }
                // A zero or negative RefreshTime is stored as 0, which StartRefreshTimer treats as
                // no refresh.
                if(items.RefreshTime > 0)
                {
                    _refreshInterval = items.RefreshTime;
                }else
                {
                    _refreshInterval = 0;
                }
                // Only the first advertisement of the unit is shown.
                var ad = items.Advertisement?.FirstOrDefault();
                if (ad == null)
                {
                    StopCloseTimer();
                    return;
                }
                //根据类型展示广告
                switch (ad.ResourceType)
                {
                    case AdResourceType.Image:
                        await ShowImageAd(ad);
                        break;
                    case AdResourceType.Web:
                        ShowWebAd(ad);
                        break;
                    case AdResourceType.Video:
                        await ShowVideoAd(ad);
                        break;
                    default:
                        //类型不匹配，停止展示
                        StopCloseTimer();
                        break;
                }
            }
        }
        private async Task ShowImageAd(Advertisement advertisement)
        {
            var picSrc = advertisement.Source;
            var bitmapImage = await ImageCache.Instance.GetFromCacheAsync(new Uri(picSrc), CachePath);
            var item = new AdvertisementDisplayItem { AdUnitId = AdUnitId, Ad = advertisement, Source = bitmapImage, ClickHandler = _clickHandler };
            // Unlike the web and video paths, AdList is not cleared first, so the new image sits
            // beside the old item until the removal pass below.
            AdList.Add(item);
            // For example, with one old image at index 0 the list grows to 2, index 0 is not 1, so
            // SelectedIndex moves to 1; the removal pass then leaves one item and resets it to 0.
            if (SelectedIndex == AdList.Count - 1)
            {
                SelectedIndex = 0;
            }
            else
            {
                SelectedIndex++;
            }
            _tryRemoveOutdatedItem(item);
            AdUnitEnable = true;
            _isFirstRequest = false;
            // The impression is reported only after the item is in AdList and marked as shown.
            await item.ReportShowAd().ConfigureAwait(false);
        }
        private void ShowWebAd(Advertisement advertisement)
        {
            // Clearing first leaves the new item as the only one, so the removal pass returns
            // early and the index logic keeps 0 when it was 0.
            AdList.Clear();
            var source = advertisement.Source;
            var item = new AdvertisementDisplayItem
            {
                AdUnitId = AdUnitId,
                Ad = advertisement,
                Url = new Uri(string.IsNullOrEmpty(source) ? "about:blank" : source),
                ClickHandler = _clickHandler,
                InAppWebViewHandler = _inAppWebViewHandler,
            };
            AdList.Add(item);
            if (SelectedIndex == AdList.Count - 1)
            {
                SelectedIndex = 0;
            }
            else
            {
                SelectedIndex++;
            }
            _tryRemoveOutdatedItem(item);
            AdUnitEnable = true;
            _isFirstRequest = false;
        }

        private async Task ShowVideoAd(Advertisement advertisement)
        {
            AdList.Clear();
            var source = advertisement.Source;
            var picturesFile = await FileCache.Instance.GetFromCacheAsync(new Uri(source), CachePath);
            var item = new AdvertisementDisplayItem
            {
                AdUnitId = AdUnitId,
                Ad = advertisement,
                MediaSource = MediaSource.CreateFromStorageFile(picturesFile),
                ClickHandler = _clickHandler
            };
            AdList.Add(item);
            if (SelectedIndex == AdList.Count - 1)
            {
                SelectedIndex = 0;
            }
            else
            {
                SelectedIndex++;
            }
            _tryRemoveOutdatedItem(item);
            AdUnitEnable = true;
            // Clearing this also stops later calls from Init starting the refresh and close
            // timers.
            _isRefreshEnable = false;
            StopRefreshTimer();
            _isFirstRequest = false;
            await item.ReportShowAd().ConfigureAwait(false);
        }

        // 清除过期的资源
        private void _tryRemoveOutdatedItem(AdvertisementDisplayItem refItem)
        {
            // With a single item there is nothing outdated to remove.
            if (AdList.Count <= 1)
            {
                return;
            }
            // ToList takes a snapshot so items can be removed from AdList during the loop.
            foreach (var item in AdList.Where(i => i != refItem).ToList())
            {
                if (item.IsMedia)
                {
                    // Media items dispose their MediaSource before they leave the list.
                    item.MediaSource.Dispose();
                }
                AdList.Remove(item);
            }
            // The reference item is then the only entry, at index 0.
            SelectedIndex = 0;
        }
        private void StartRefreshTimer()
        {
            // Stopping first means a zero interval leaves the timer stopped rather than running
            // with an old interval.
            _refreshTimer?.Stop();
            //_refreshInterval为0代表此类广告不会刷新内容
            if (_refreshInterval <= 0)
            {
                return;
            }
            if (_refreshTimer is null)
            {
                _refreshTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, _refreshInterval) };
                // The Tick handler is attached only when the timer is created, so restarting does
                // not add handlers.
                _refreshTimer.Tick += async (sender, o) =>
                {
                    await GetNextAd();
                };
            }
            _refreshTimer.Start();
        }
        private void StopRefreshTimer()
        {
            _refreshTimer?.Stop();
        }
        /// <summary>
        /// This and the other bound properties skip SetProperty when the value is unchanged.
        /// </summary>
        public bool IsSkipTipsVisible
        {
            get => _isSkipTipsVisible;
            set
            {
                if (_isSkipTipsVisible == value)
                {
                    return;
                }
                SetProperty(ref _isSkipTipsVisible, value);
            }
        }
        public bool IsSkipIconVisible
        {
            get => _isSkipIconVisible;
            set
            {
                if (_isSkipIconVisible == value)
                {
                    return;
                }
                SetProperty(ref _isSkipIconVisible, value);
            }
        }

        public string TipsContent
        {
            get => _tipsContent;
            set
            {
                if (_tipsContent == value)
                {
                    return;
                }
                SetProperty(ref _tipsContent, value);
            }
        }
        public bool IsCloseTipsVisible
        {
            get => _isCloseTipsVisible;
            set
            {
                if (_isCloseTipsVisible == value)
                {
                    return;
                }
                SetProperty(ref _isCloseTipsVisible, value);
            }
        }

        public string CloseTipsContent
        {
            get => _closeTipsContent;
            set
            {
                if (_closeTipsContent == value)
                {
                    return;
                }
                SetProperty(ref _closeTipsContent, value);
            }
        }
        private void StartCloseTimer()
        {
            IsCloseTipsVisible = true;
            _closeTimer?.Stop();
            if (_closeTimer is null)
            {
                _closeTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 1) };
                _closeTimer.Tick += (sender, o) =>
                {
                    // The count never goes below 0, so a late tick keeps showing 00:00.
                    if (_closeCountDown > 0)
                    {
                        _closeCountDown--;
                    }
                    // For example, a count of 39 gives minutes 0 and seconds 39, shown as "00:39".
                    CloseTipsContent = string.Format(
                        "{0:D2}:{1:D2}",
                        TimeSpan.FromSeconds(_closeCountDown).Minutes,
                        TimeSpan.FromSeconds(_closeCountDown).Seconds);
                    // Reaching zero stops every timer and closes the ad.
                    if (_closeCountDown == 0)
                    {
                        StopCloseTimer();
                    }
                };
            }
            _closeTimer.Start();
        }
        void StopCloseTimer()
        {
            // StopSkipTimer must run before Close, since it sets _isTipsEnable, without which
            // Close does nothing.
            _closeTimer?.Stop();
            StopRefreshTimer();
            StopSkipTimer();
            Close();
        }
        int _closeCountDown = CloseTimeInterval;
        int _skipCountDown = SkipTimerInterval;
        /// <summary>
        /// Initial label texts match the two constants before the first tick replaces them.
        /// </summary>
        string _tipsContent = "10s";
        string _closeTipsContent = "00:40";
        private void StartSkipTimer()
        {
            IsSkipTipsVisible = true;
            IsSkipIconVisible = false;
            _skipTimer?.Stop();
            if (_skipTimer is null)
            {
                _skipTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 1) };
            }
            _skipTimer.Start();
            // Close stays blocked until the skip countdown finishes.
            _isTipsEnable = false;
            // Each one-second tick counts down, for example 10 becomes 9 and shows "9s"; at 0
            // StopSkipTimer switches to the skip label.
            _skipTimer.Tick += (sender, o) =>
            {
                if (_skipCountDown > 0)
                {
                    _skipCountDown--;
                }
                TipsContent = $"{_skipCountDown}s";
                if (_skipCountDown == 0)
                {
                    StopSkipTimer();
                }
            };
        }
        private void StopSkipTimer()
        {
            // The count is reset so a later start begins again from SkipTimerInterval.
            _skipCountDown = SkipTimerInterval;
            _isTipsEnable = true;
            _skipTimer?.Stop();
            // The label switches to the localized "SkipAd" string and the skip icon appears.
            TipsContent = ResourceLoaderHelper.GetString("SkipAd");
            IsSkipIconVisible = true;
        }
        /// <summary>
        /// Returns false, changing nothing, while skipping is not yet allowed; otherwise releases
        /// media, empties the list and completes Tcs.
        /// </summary>
        public bool Close()
        {
            if (!_isTipsEnable)
            {
                return false;
            }
            foreach (var item in AdList)
            {
                if (item.IsMedia)
                {
                    item.MediaSource.Dispose();
                    item.MediaSource = null;
                }
            }
            AdList.Clear();
            // TrySetResult does not throw when Tcs is already complete, so repeated Close calls
            // are harmless.
            Tcs.TrySetResult(new ApiResult());
            StopRefreshTimer();
            return true;
        }
        public async void ShowProvider()
        {
            // Opens the ad provider's page through the system launcher; being async void, the
            // result of the launch is not returned.
            await Launcher.LaunchUriAsync(new Uri("https://www.adprovider.example/en/adcenter/principal.html"));
        }
        /// <summary>
        /// 广告集合
        /// </summary>
        ObservableCollection<AdvertisementDisplayItem> _adList = new ObservableCollection<AdvertisementDisplayItem>();
        public ObservableCollection<AdvertisementDisplayItem> AdList
        {
            get => _adList;
            set
            {
                if (_adList == value)
                {
                    return;
                }
                SetProperty(ref _adList, value);
            }
        }
        /// <summary>
        /// Cleared after the first ad is shown, which changes the flag sent with later ad requests.
        /// </summary>
        bool _isFirstRequest = true;
        /// <summary>
        /// Cleared for good once a video ad is shown.
        /// </summary>
        bool _isRefreshEnable = true;
        /// <summary>
        /// Index of the item to display in AdList, kept in step by the show methods and the removal
        /// pass.
        /// </summary>
        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (_selectedIndex == value)
                {
                    return;
                }
                SetProperty(ref _selectedIndex, value);
            }
        }
    }
}
