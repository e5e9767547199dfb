/*
 * Shows the share URL in either a WebView or a WebView2 and drives a progress bar from their
 * navigation events. It also turns the page's JSON reply into the result the game is awaiting.
 * When a navigation starts, AddressUrl is updated and the bar climbs to 90. When the navigation
 * completes, the bar rises to 100 and is hidden. Messages from a WebView script and WebView2 web
 * messages both go through ShareResultProcess. That method shows a toast, runs the callback and
 * completes the shared completion source with either success or ShareFail.
 */
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using SeldaLor.Utilities;
using SeldaLor.ViewModels.Core;
using Microsoft.UI.Xaml.Controls;
using Microsoft.Web.WebView2.Core;
using System;
using System.Threading.Tasks;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;

namespace SeldaLor.ViewModels
{
    internal class SharingViewModel : BaseViewModel
    {
        private string _url;
        private string _addressUrl;
        private double _progressValue;
        private bool _isProgressVisible;
        /// <summary>
        /// Counts the progress runs, so that a task of an earlier one stops.
        /// </summary>
        private volatile int _progressRun;
        private Frame _navigateFrame;
        private Action _callback;
        private TaskCompletionSource<ApiResult> _tcs;

        public override void OnNavigatedTo(NavigationMode e, object param, Type sourcePageType)
        {
            base.OnNavigatedTo(e, param, sourcePageType);
            if (param is SharingNavigationParam navParam)
            {
                Url = navParam.Url;
                _navigateFrame = navParam.CurrentFrame;
                _callback = navParam.Callback;
                _tcs = navParam.Tcs;
            }
        }

        public override void OnNavigatedFrom(NavigationMode e, object param, Type sourcePageType)
        {
            base.OnNavigatedFrom(e, param, sourcePageType);
            // A full garbage collection is forced only when the page is left by back navigation,
            // for example after Close.
            if (e == NavigationMode.Back)
            {
                GC.Collect();
            }
        }

        public string Url
        {
            get => _url;
            set => SetProperty(ref _url, value);
        }

        public string AddressUrl
        {
            get => _addressUrl;
            set => SetProperty(ref _addressUrl, value);
        }

        public double ProgressValue
        {
            get => _progressValue;
            set => SetProperty(ref _progressValue, value);
        }

        public bool IsProgressVisible
        {
            get => _isProgressVisible;
            set => SetProperty(ref _isProgressVisible, value);
        }

        /// <summary>
        /// Close goes back only when there is history to return to. It does not touch the
        /// completion source.
        /// </summary>
        public void Close()
        {
            if (_navigateFrame.CanGoBack)
            {
                _navigateFrame.GoBack(new EntranceNavigationTransitionInfo());
            }
        }

        /// <summary>
        /// The bar is reset to 0 and shown, and a background task raises it on the UI thread. Each
        /// pass adds 30 and then waits 20 ms, giving 0, 30, 60, 90. The loop stops at 90 because it
        /// rereads ProgressValue on each pass, or once a later run or completion starts.
        /// </summary>
        private void RunProgress()
        {
            ProgressValue = 0;
            IsProgressVisible = true;
            var run = ++_progressRun;

            var task = new Task(() =>
            {
                while (run == _progressRun && ProgressValue < 90)
                {
                    DispatcherHelper.SafeInvoke(() =>
                    {
                        ProgressValue += 30;
                    });
                    Task.Delay(20).Wait();
                }
            });
            task.Start();
        }

        /// <summary>
        /// The bar is finished in steps of 10 from wherever it stands, for example 90 to 100, or 30
        /// through 40 and on up to 100. Only then is it hidden on the UI thread, unless a later run
        /// has started.
        /// </summary>
        private void CompleteProgress()
        {
            var run = ++_progressRun;
            var task = new Task(() =>
            {
                while (run == _progressRun && ProgressValue < 100)
                {
                    DispatcherHelper.SafeInvoke(() =>
                    {
                        ProgressValue += 10;
                    });
                    Task.Delay(20).Wait();
                }
                DispatcherHelper.SafeInvoke(() =>
                {
                    if (run == _progressRun)
                    {
                        IsProgressVisible = false;
                    }
                });
            });
            task.Start();
        }

        /// <summary>
        /// A navigation with a null Uri leaves both the address and the progress bar unchanged.
        /// </summary>
        public void OnNavigationStarting(WebView sender, WebViewNavigationStartingEventArgs args)
        {
            if (args.Uri == null)
            {
                return;
            }
            AddressUrl = args.Uri.ToString();
            RunProgress();
        }

        public void OnWebView2NavigationStarting(Microsoft.UI.Xaml.Controls.WebView2 sender, CoreWebView2NavigationStartingEventArgs args)
        {
            if (args.Uri == null)
            {
                return;
            }
            AddressUrl = args.Uri.ToString();
            RunProgress();
        }

        public void OnNavigationCompleted(WebView sender, WebViewNavigationCompletedEventArgs args)
        {
            CompleteProgress();
        }

        public void OnWebView2NavigationCompleted(Microsoft.UI.Xaml.Controls.WebView2 sender, CoreWebView2NavigationCompletedEventArgs args)
        {
            CompleteProgress();
        }

        public void OnScriptNotify(object sender, NotifyEventArgs e)
        {
            // An empty or null script value is ignored, so no result is reported.
            string rawJson = e.Value;
            if (string.IsNullOrEmpty(rawJson))
            {
                return;
            }
            ShareResultProcess(rawJson);
        }

        public void OnWebMessageReceived(Microsoft.UI.Xaml.Controls.WebView2 sender, CoreWebView2WebMessageReceivedEventArgs args)
        {
            // A message that is not a string, or that is empty, is ignored.
            string rawJson = args.TryGetWebMessageAsString();
            if (string.IsNullOrEmpty(rawJson))
            {
                return;
            }
            ShareResultProcess(rawJson);
        }

        /// <summary>
        /// Only a reply that parses into a ShareResponse reports a result. A Status of exactly "1"
        /// counts as success and returns an empty ApiResult, and any other status gives ShareFail.
        /// A parse failure or an exception is swallowed, which leaves the awaited task pending.
        /// </summary>
        private void ShareResultProcess(string json)
        {
            try
            {
                bool success = JsonParseHelper.Deserialize(json, out ShareResponse result);
                if (success)
                {
                    bool isSuccess = result.Status == "1";

                    ToastHelper.ShowToast(ResourceLoaderHelper.GetString(isSuccess
                        ? "TipsSharingSuccess"
                        : "TipsSharingFail"), TimeSpan.FromSeconds(3));

                    FireCallback(isSuccess ? new ApiResult() : ErrorHandler.MakeErrorResult(ErrorCode.ShareFail));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The callback runs before the task is completed. TrySetResult ignores any later message
        /// once a result has been set, whether by this page or by the channel page.
        /// </summary>
        private void FireCallback(ApiResult result)
        {
            _callback?.Invoke();
            _tcs.TrySetResult(result);
        }
    }
}
