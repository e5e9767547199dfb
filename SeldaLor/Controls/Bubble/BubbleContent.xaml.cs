/*
 * Presents a web page as a full-window overlay, with a script bridge the page uses to call back
 * into the app. Setting IsOpen to true runs Show, which checks setup, opens the popup, starts the
 * web view, wires its navigation handlers, navigates and exposes the bridge. Setting IsOpen to
 * false runs Close, which removes that wiring and blanks the page. The page can also close the
 * panel through the bridge, and a failed navigation closes it too. While it is open, window
 * resizes keep the popup and its grid the same size as the window.
 */
using System;
using SeldaLor.Bridge;
using SeldaLor.Bubble;
using SeldaLor.Utilities;
using Microsoft.UI.Xaml.Controls;
using Microsoft.Web.WebView2.Core;
using WinRTAdapter;
using Windows.System;
using Windows.UI.Xaml.Controls;

namespace SeldaLor.Controls.Bubble
{
    internal sealed partial class BubbleContent : UserControl
    {

        /// <summary>
        /// Null until Show reaches bridge creation; Close checks for null because it can run first,
        /// for example when setup is incomplete.
        /// </summary>
        HostBridge _bridge;

        public BubbleContent()
        {
            this.InitializeComponent();

            // A Popup does not take its size from a parent layout, so both the popup and its grid
            // get the window's size explicitly.
            this.Popup.Width = this.LayoutRoot.Width = Windows.UI.Xaml.Window.Current.Bounds.Width;
            this.Popup.Height = this.LayoutRoot.Height = Windows.UI.Xaml.Window.Current.Bounds.Height;

            Windows.UI.Xaml.Window.Current.SizeChanged += Current_SizeChanged;
        }

        private void Current_SizeChanged(object sender, Windows.UI.Core.WindowSizeChangedEventArgs e)
        {
            this.Popup.Width = this.LayoutRoot.Width = e.Size.Width;
            this.Popup.Height = this.LayoutRoot.Height = e.Size.Height;
        }

        /// <summary>
        /// Because this is async void, the caller regains control at the first await, before the
        /// web view exists and before the open event fires.
        /// </summary>
        private async void Show()
        {
            if (!ApplicationManager2.SetupCompletedSuccessfully)
            {
                this.Close();
                return;
            }

            this.Popup.IsOpen = true;
            // Close stopped following the window's size, so a reopened panel follows it again.
            Windows.UI.Xaml.Window.Current.SizeChanged -= Current_SizeChanged;
            Windows.UI.Xaml.Window.Current.SizeChanged += Current_SizeChanged;
            // Skips adding the control a second time when the panel is opened again.
            if (VisualTreeHelper.GetRoot() is Panel root && !root.Children.Contains(this))
            {
                root.Children.Add(this);
            }

            var url = $"https://bubble.example/csd/index?token={ApplicationManager2.AppInfo.Token.Id}";

            // CoreWebView2 is null until this completes, so every use of it below must come after.
            await this.BubbleWebView.EnsureCoreWebView2Async();
            // Closed while the web view was starting: nothing is wired or opened.
            if (!this._isOpen)
            {
                return;
            }
            this.BubbleWebView.CoreWebView2.NewWindowRequested += this.BubbleWebViewNewWindowRequested;
            this.BubbleWebView.CoreWebView2.FrameNavigationStarting += this.BubbleWebViewFrameNavigationStarting;
            this.BubbleWebView.CoreWebView2.Navigate(url);

            this._bridge = new HostBridge();
            this._bridge.MessageExchange += this.OnBridgeMessageExchange;
            var adapter = new DispatchAdapter();
            // The page reaches the bridge under the name MGUWPSDK, and its calls arrive here as
            // MessageExchange events.
            this.BubbleWebView.CoreWebView2.AddHostObjectToScript("MGUWPSDK", adapter.WrapObject(this._bridge, adapter));

            BubbleManager.FireBubbleOpenCloseEvent(true);
        }

        private async void BubbleWebViewFrameNavigationStarting(CoreWebView2 sender, CoreWebView2NavigationStartingEventArgs args)
        {
            // Comparing to true treats a null Uri as no match; a URI starting "MS-Windows-Store:"
            // also matches, since case is ignored.
            if (args.Uri?.StartsWith("ms-windows-store:", StringComparison.OrdinalIgnoreCase) == true)
            {
                // open store links with the system instead of inside the web view
                args.Cancel = true;
                await Launcher.LaunchUriAsync(new Uri(args.Uri));
            }
        }

        private async void BubbleWebViewNewWindowRequested(CoreWebView2 sender, CoreWebView2NewWindowRequestedEventArgs args)
        {
            // Marking the request handled keeps every new window out of the web view; a mailto:
            // link then opens nothing, while an https link goes to the system's default handler.
            args.Handled = true;
            if (Uri.TryCreate(args.Uri, UriKind.Absolute, out var uri) && IsExternalLaunchScheme(uri))
            {
                await Launcher.LaunchUriAsync(uri);
            }
        }

        private static bool IsExternalLaunchScheme(Uri uri)
        {
            return string.Equals(uri.Scheme, Uri.UriSchemeHttp, StringComparison.OrdinalIgnoreCase)
                || string.Equals(uri.Scheme, Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase)
                || string.Equals(uri.Scheme, "ms-windows-store", StringComparison.OrdinalIgnoreCase);
        }

        private void Close()
        {
            this._isOpen = false;
            this.Popup.IsOpen = false;
            if (this.BubbleWebView.CoreWebView2 != null)
            {
                this.BubbleWebView.CoreWebView2.FrameNavigationStarting -= this.BubbleWebViewFrameNavigationStarting;
                this.BubbleWebView.CoreWebView2.NewWindowRequested -= this.BubbleWebViewNewWindowRequested;
                // Loading a blank page stops the service page while the web view itself stays
                // alive.
                BubbleWebView.CoreWebView2.Navigate("about:blank");
            }
            Windows.UI.Xaml.Window.Current.SizeChanged -= this.Current_SizeChanged;

            BubbleManager.FireBubbleOpenCloseEvent(false);

            if (this._bridge != null)
            {
                this._bridge.MessageExchange -= this.OnBridgeMessageExchange;
            }

            ApplicationManager2.FireUnitySetInputEvent(false);
        }
        private void OnBridgeMessageExchange(object sender, HostBridgeExchangeArgs e)
        {
            // The deferral is completed in finally, so the page's call is released even when
            // MgExchange throws.
            var deferral = e.Deferral;

            var method = e.Method;
            var param = e.Param;

            try
            {
                // CloseWindowAction lets a page request close the panel through the same Close
                // path.
                var exchanger = new BubbleExchanger()
                {
                    CloseWindowAction = Close,
                };

                e.Result = exchanger.MgExchange(method, param);
            }
            finally
            {
                deferral.Complete();
            }
        }


        private bool _isOpen;

        public bool IsOpen
        {
            get => this._isOpen;
            set
            {
                this._isOpen = value;

                if (value)
                {
                    this.Show();
                }
                else
                {
                    Close();
                }

                ApplicationManager2.FireUnitySetInputEvent(IsOpen);
            }
        }

        public void OnNavigationCompleted(WebView2 sender, CoreWebView2NavigationCompletedEventArgs args)
        {
            // A failed load closes the panel rather than leaving an empty overlay on screen.
            if (!args.IsSuccess)
            {
                this.Close();
            }
        }
    }
}
