/*
 * Backs a page that hosts a WebView2 for third-party login. OnNavigatedTo copies the URL, size,
 * host frame, callback and completion source out of the navigation parameter. When the WebView2
 * loads, a HostBridge is exposed to page script, and each script call is routed through
 * BubbleExchanger. A successful login result then updates AccountSession, may run certification,
 * and signals the caller through the callback and the completion source. Navigation events toggle
 * IsLoading so bound UI can show progress.
 */
using SeldaLor.Bridge;
using SeldaLor.ViewModels.Core;
using System;
using System.Threading.Tasks;
using Windows.UI.Xaml.Navigation;
using WinRTAdapter;
using Windows.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using SeldaLor.Models;
using SeldaLor.Bubble;
using SeldaLor.Services.Core.Common;
using Windows.UI.Xaml.Media.Animation;
using Microsoft.Web.WebView2.Core;

namespace SeldaLor.ViewModels
{
    /// <summary>
    /// <para xml:lang="zh">第三方登录</para>
    /// <para xml:lang="en">Third-party login</para>
    /// </summary>
    internal class ThirdLoginViewModel : BaseViewModel
    {
        /// <summary>
        /// <para xml:lang="zh">桥接</para>
        /// <para xml:lang="en">Bridge</para>
        /// </summary>
        private HostBridge _bridge;

        private string _url;
        private int _width;
        private int _height;
        private bool _isLoading = false;
        private Windows.UI.Xaml.Controls.Frame _frame;
        private System.Action _callback;
        private System.Threading.Tasks.TaskCompletionSource<ApiResult> _tcs;

        public override void OnNavigatedTo(NavigationMode e, object param, Type sourcePageType)
        {
            base.OnNavigatedTo(e, param, sourcePageType);
            // If the parameter is of another type, every field keeps its previous or default
            // value.
            if (param is ThirdLoginNavigationParam p)
            {
                this.Url = p.Url;
                this.Width = p.Width;
                this.Height = p.Height;
                this._frame = p.CurrentFrame;
                this._callback = p.Callback;
                this._tcs = p.Tcs;
            }
        }

        public override void OnNavigatedFrom(NavigationMode e, object param, Type sourcePageType)
        {
            base.OnNavigatedFrom(e, param, sourcePageType);
            if (e == NavigationMode.Back)
            {
                System.GC.Collect();
            }
        }

        /// <summary>
        /// Closing only works when the frame held in _frame has history; otherwise nothing happens.
        /// </summary>
        public void Close()
        {
            //关闭子页面
            if (this._frame.CanGoBack)
            {
                this._frame.GoBack(new EntranceNavigationTransitionInfo());
            }
        }

        /// <summary>
        /// <inheritdoc cref="MgExtension.OnWebViewControlLoaded(object, RoutedEventArgs)"/>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void OnWebViewControlLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is WebView2 webView2)
            {
                // CoreWebView2 is only available after this await, so the host object must be
                // registered afterwards.
                await webView2.EnsureCoreWebView2Async();
                // A new bridge is created and subscribed on every Loaded event, and it replaces
                // any earlier one in _bridge.
                this._bridge = new HostBridge();
                _bridge.MessageExchange += OnBridgeMessageExchange;
                var host = new DispatchAdapter();
                // The DispatchAdapter wrapper lets page script reach the bridge under the name
                // MGUWPSDK.
                webView2.CoreWebView2.AddHostObjectToScript("MGUWPSDK", host.WrapObject(this._bridge, host));
            }
        }

        /// <summary>
        /// <inheritdoc cref="MgExtension.OnWebViewControlUnloaded(object, RoutedEventArgs)"/>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnWebViewControlUnloaded(object sender, RoutedEventArgs e)
        {
            var bridge = this._bridge;
            if (bridge != null)
            {
                // This only detaches the handler; the bridge itself stays referenced by _bridge.
                bridge.MessageExchange -= OnBridgeMessageExchange;
            }
        }

        /// <summary>
        /// <para xml:lang="zh">桥接消息处理(远端调用)</para>
        /// <para xml:lang="en">Message handling of bridge (remote calls)</para>
        /// </summary>
        /// <param name="sender">观察者、接收者</param>
        /// <param name="e">消息参数</param>
        private void OnBridgeMessageExchange(object sender, HostBridgeExchangeArgs e)
        {
            // The deferral is taken before any work and completed in finally, so the bridge's
            // caller is released even if MgExchange throws; the exception still propagates.
            var deferral = e.Deferral;
            var name = e.Method;
            var param = e.Param;
            try
            {
                // A fresh exchanger is built per message, and its login-status action points back
                // here so a login result from script reaches ThirdLoginResultProcess.
                string result = new BubbleExchanger()
                {
                    ThirdLoginStatusAction = ThirdLoginResultProcess,
                }
                .MgExchange(name, param);

                e.Result = result;
            }
            finally
            {
                deferral.Complete();
            }
        }

        /// <summary>
        /// Being async void, this returns to the exchanger at its first await, and exceptions are
        /// not passed back to it.
        /// </summary>
        private async void ThirdLoginResultProcess(Models.LoginResult loginResult)
        {
            if (loginResult.ReturnValue)
            {
                var account = new Models.UserInfo
                {
                    Id = loginResult.Id,
                    Account = loginResult.Account,
                    AccountFull = loginResult.AccountFull,
                    IsBindEmail = loginResult.IsBindEmail,
                    IsBindPhone = loginResult.IsBindPhone,
                    IsPasswordProtected = loginResult.IsPasswordProtected,
                    Token = loginResult.Token
                };
                //更新登录信息
                AccountSession.UserInfo = account;
                //更新设备信息
                AccountSession.DetectType();
                // Certification runs only when the config, its anti-addiction section and its Open
                // flag are all present and set; a null at any level skips it.
                if (ApplicationManager2.AppInfo.Config != null &&
                    ApplicationManager2.AppInfo.Config.AntiAddiction != null &&
                    ApplicationManager2.AppInfo.Config.AntiAddiction.Open)
                {
                    await CertificationManager.OpenCertificationAsync();
                }
                TrackEventManager.TrackEvent("third_login_end");
                // The caller is signalled only after any certification has finished, and only on
                // success; a failed login just records an event and leaves the page open.
                this.FireCallback();
            }
            else
            {
                TrackEventManager.TrackEvent("third_login_fail");
            }
        }

        public void OnNavigationStarting(WebView2 sender, CoreWebView2NavigationStartingEventArgs args)
        {
            // Navigations without a URI leave IsLoading unchanged.
            if (args.Uri is null)
            {
                return;
            }
            this.IsLoading = true;

        }

        public void OnNavigationCompleted(WebView2 sender, CoreWebView2NavigationCompletedEventArgs args)
        {
            // Loading is cleared whether or not navigation succeeded; the loaded event is recorded
            // only on success, with the current source URL.
            this.IsLoading = false;
            if (args.IsSuccess)
            {
                // 第三方登录加载成功埋点
                TrackEventManager.TrackEvent("third_login_loaded", sender.Source.ToString());
            }
        }

        private void FireCallback()
        {
            this._callback?.Invoke();
            // TrySetResult makes a repeated successful login harmless once the task has already
            // completed.
            this._tcs.TrySetResult(new ApiResult());
        }

        /// <summary>
        /// Each property setter goes through SetProperty so bound views are notified of changes.
        /// </summary>
        public string Url
        {
            get => this._url;
            set => this.SetProperty(ref this._url, value);
        }

        public int Width
        {
            get => this._width;
            set => this.SetProperty(ref this._width, value);
        }

        public int Height
        {
            get => this._height;
            set => this.SetProperty(ref this._height, value);
        }

        public bool IsLoading
        {
            get => this._isLoading;
            set => this.SetProperty(ref this._isLoading, value);
        }
    }
}
