/*
 * Hosts a payment web page in WebView2 and reports success back to whoever opened it. Navigation
 * supplies the URL, the frame, a callback and a completion source. When the control loads, it
 * configures the WebView, adds an appkey header to requests matching the URL, opens the page and
 * exposes a host bridge to script. Messages from the page pass through BubbleExchanger, which can
 * call PaymentSuccessProcess. That method waits, refreshes assets, invokes the callback and
 * completes the source with the asset. Navigation events drive a simulated progress bar from
 * background tasks, with updates marshalled through DispatcherHelper.
 */
using Microsoft.UI.Xaml.Controls;
using Microsoft.Web.WebView2.Core;
using SeldaLor.Bridge;
using SeldaLor.Bubble;
using SeldaLor.Models;
using SeldaLor.Services.Core.Transport;
using SeldaLor.Utilities;
using SeldaLor.ViewModels.Core;
using System;
using System.Threading.Tasks;
using Windows.Storage.Streams;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;
using WinRTAdapter;
using Windows.System;
using SeldaLor.Services.Core.Common;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;

namespace SeldaLor.ViewModels
{
   internal class PaymentViewModel : BaseViewModel
   {
        /// <summary>
        /// Created when the control loads; the unload handler unsubscribes from it once it exists.
        /// </summary>
        private HostBridge _bridge = null;
        private string _url;
        private string _addressUrl;
        private double _progressValue;
        private bool _isProgressVisible;
        /// <summary>
        /// Counts the progress runs, so that a task of an earlier one stops.
        /// </summary>
        private volatile int _progressRun;
        private Windows.UI.Xaml.Controls.Frame _navigateFrame;
        private Action _callback;
        private TaskCompletionSource<ApiResult> _tcs;

        public string Url
        {
            get { return _url; }
            set { this.SetProperty(ref _url, value); }
        }
        public string AddressUrl
        {
            get { return _addressUrl; }
            set { this.SetProperty(ref _addressUrl, value); }
        }
        public double ProgressValue
        {
            get { return _progressValue; }
            set { this.SetProperty(ref _progressValue, value); }
        }
        public bool IsProgressVisible
        {
            get { return _isProgressVisible; }
            set { this.SetProperty(ref _isProgressVisible, value); }
        }

        public override void OnNavigatedTo(NavigationMode e, object param, Type sourcePageType)
        {
            base.OnNavigatedTo(e, param, sourcePageType);
            if (param is PaymentNavigationParam navParam)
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
            if (e == NavigationMode.Back)
            {
                // The forced collection runs only when leaving by back navigation.
                GC.Collect();
            }
        }

        public void Close()
        {
            // Going back does not complete the completion source; only a reported success does
            // that here.
            if (_navigateFrame.CanGoBack)
            {
                _navigateFrame.GoBack(new EntranceNavigationTransitionInfo());
            }
        }

        /// <summary>
        /// Resets to 0 and then adds 30 every 20 ms until the value reaches 90, intending the steps
        /// 0, 30, 60, 90. A later run or completion stops it.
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
        /// Adds 10 per tick until 100 and then hides the bar; from 90 this takes one step. A later
        /// run stops it before it hides the bar.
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

        #region WebView2 回调
        internal async void OnWebViewControlLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is WebView2 webView2)
            {
                // CoreWebView2 is null until this await finishes, so the settings below must come
                // after it.
                await webView2.EnsureCoreWebView2Async();
                // 配置 WebView
                webView2.CoreWebView2.Settings.IsPinchZoomEnabled = false;
                webView2.CoreWebView2.Settings.IsSwipeNavigationEnabled = false;
                webView2.CoreWebView2.Settings.IsZoomControlEnabled = false;
                webView2.CoreWebView2.Settings.IsStatusBarEnabled = false;
                // 添加资源拦截器
                webView2.CoreWebView2.AddWebResourceRequestedFilter(Url, CoreWebView2WebResourceContext.All);
                webView2.CoreWebView2.WebResourceRequested += OnWebResourceRequested;
                // 打开 Web 链接
                webView2.CoreWebView2.Navigate(Url);
                // 支付成功回调注册
                _bridge = new HostBridge();
                _bridge.MessageExchange += OnBridgeMessageExchange;
                // 添加游戏控制接口
                var winRtAdapter = new DispatchAdapter();
                // Page script reaches the bridge under the name "MGUWPSDK"; DispatchAdapter wraps
                // the bridge so script can call it.
                webView2.CoreWebView2.AddHostObjectToScript("MGUWPSDK", winRtAdapter.WrapObject(_bridge, winRtAdapter));
            }
        }

        private void OnWebResourceRequested(CoreWebView2 sender, CoreWebView2WebResourceRequestedEventArgs args)
        {
            // Runs for each filtered request and sets the appkey header on it.
            args.Request.Headers.SetHeader("appkey", ApplicationManager2.AppKey);
        }

        internal void OnWebViewControlUnloaded(object sender, RoutedEventArgs e)
        {
            if (sender is WebView2 webView2)
            {
                // Removing both handlers stops this view model from receiving requests or bridge
                // messages after unload; before load has set them up there is nothing to remove.
                if (webView2.CoreWebView2 != null)
                {
                    webView2.CoreWebView2.WebResourceRequested -= OnWebResourceRequested;
                }
                if (_bridge != null)
                {
                    _bridge.MessageExchange -= OnBridgeMessageExchange;
                }
            }
        }

        private void OnBridgeMessageExchange(object sender, HostBridgeExchangeArgs e)
        {
            // The deferral is completed in finally, so the bridge call returns even if MgExchange
            // throws; in that case Result stays unset.
            var deferral = e.Deferral;
            var method = e.Method;
            var param = e.Param;
            try
            {
                var bubble = new BubbleExchanger();
                // A new exchanger is built per message, with the success hook pointing at
                // PaymentSuccessProcess.
                bubble.PaymentSuccessAction = PaymentSuccessProcess;
                e.Result = bubble.MgExchange(method, param);
            }
            finally
            {
                deferral.Complete();
            }
        }

        public void OnNavigationStarting(WebView2 sender, CoreWebView2NavigationStartingEventArgs args)
        {
            // A null URI leaves the address and progress as they were.
            if (args.Uri == null)
            {
                return;
            }
            AddressUrl = args.Uri.ToString();
            RunProgress();
        }

        public void OnNavigationCompleted(WebView2 sender, CoreWebView2NavigationCompletedEventArgs args)
        {
            CompleteProgress();
        }

        /// <summary>
        /// Called by the exchanger when the page reports a successful payment.
        /// </summary>
        public async void PaymentSuccessProcess()
        {
            // 支付回调时游戏侧游戏余额还没刷新，所以需要稍等一下再拉取一遍游戏余额
            var asset = await DelayUpdateAssets();
            // 回调通知
            FireCallback(asset);
        }

        private async Task<AssetItem> DelayUpdateAssets()
        {
            await Task.Delay(5000);
            // A failed update yields null, so the caller still gets a result whose Tag is null.
            var updateResult = await PaymentManager.UpdateAssetsAsync(0);
            return updateResult.ReturnValue ? updateResult.Tag as AssetItem : null;
        }

        private void FireCallback(AssetItem asset)
        {
            // The callback runs on every success, but TrySetResult completes the source only once,
            // so the first asset is what the caller receives.
            _callback?.Invoke();
            _tcs.TrySetResult(new ApiResult() { Tag = asset });
        }
        #endregion
   }
}
