using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.ViewModels.Core;
using SeldaLor.Services.Core.Transport;
using Windows.UI.Xaml.Controls;

namespace SeldaLor.ViewModels
{
    /// <summary>
    /// Base of the self-hosted ad view models: holds the ad unit, its type, the completion source
    /// the caller awaits and the options, and the cache folder of the ad files.
    /// </summary>
    internal abstract class BaseAdViewModel : BaseViewModel
    {
        private bool _adUnitEnable;

        protected string AdUnitId { get; private set; }

        protected AdUnitType AdType { get; private set; }

        protected TaskCompletionSource<ApiResult> Tcs { get; private set; }

        protected IAdSettingOptions Options { get; private set; }

        protected string CachePath => "Ads";

        public bool AdUnitEnable
        {
            get => _adUnitEnable;
            set => SetProperty(ref _adUnitEnable, value);
        }

        public virtual void Init(string adUnit, AdUnitType adType, TaskCompletionSource<ApiResult> tcs, IAdSettingOptions options)
        {
            AdUnitId = adUnit;
            AdType = adType;
            Tcs = tcs;
            Options = options;
        }
    }

    /// <summary>
    /// What an ad view shows of its view model: the ad items, the current one, and the close.
    /// </summary>
    internal interface IAdListViewModel : INotifyPropertyChanged
    {
        ObservableCollection<AdvertisementDisplayItem> AdList { get; }

        int SelectedIndex { get; }

        bool Close();
    }

    /// <summary>
    /// A Google ad page in a WebView: the page's address, the caller's task, and the behavior that
    /// shows the view once the page has loaded.
    /// </summary>
    internal abstract class BaseGoogleAdViewModel : BaseViewModel
    {
        private string _url;

        public TaskCompletionSource<ApiResult> Tcs { get; protected set; }

        public Action Behavior { get; protected set; }

        public WebView WebView { get; protected set; }

        public string Url
        {
            get => _url;
            set => SetProperty(ref _url, value);
        }

        public void OnNavigationCompleted(WebView sender, WebViewNavigationCompletedEventArgs args)
        {
            if (args.IsSuccess)
            {
                Behavior?.Invoke();
            }
            else
            {
                Close(ErrorHandler.MakeErrorResult((int)args.WebErrorStatus));
            }
        }

        /// <summary>
        /// The page calls window.external.notify("close") when the ad is done.
        /// </summary>
        public void OnScriptNotify(object sender, NotifyEventArgs e)
        {
            if (e.Value == "close")
            {
                Close(new ApiResult());
            }
        }

        /// <summary>
        /// Blanks the page and completes the caller's task; a later Close keeps the first result.
        /// </summary>
        protected void Close(ApiResult result)
        {
            WebView?.NavigateToString(string.Empty);
            Tcs?.TrySetResult(result);
        }
    }
}
