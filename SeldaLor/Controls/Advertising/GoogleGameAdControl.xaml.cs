/*
 * Shows this control in a popup that either fills the window or uses a custom size from the ad
 * options, raised to at least 750x610 and centred. Show opens the popup, passes the WebView, ad
 * code, result source and options to the view model, then waits on the result source and closes
 * the popup when it completes. Until then, window resizes resize the popup and either recentre
 * the custom layout or stretch it to the new window size. The view model's load and unload hooks
 * follow the control's Loaded and Unloaded events.
 */
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Utilities;
using SeldaLor.ViewModels;
using System.Threading.Tasks;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;

namespace SeldaLor.Controls.Advertising
{
    internal sealed partial class GoogleGameAdControl : UserControl
    {
        private bool _isCustomSize;
        private Popup _popup;

        public GoogleGameAdControl()
        {
            InitializeComponent();
            this.Vm = new GoogleGameAdViewModel();


            this.Loaded += (sender, args) =>
            {
                this.Vm?.OnLoaded();
            };
            this.Unloaded += (sender, args) =>
            {
                this.Vm?.OnUnloaded();
            };
        }

        public GoogleGameAdViewModel Vm { get; set; }

        public async void Show(string adCode, TaskCompletionSource<ApiResult> tcs, AdOptions options)
        {
            if (this.Vm != null)
            {
                // The popup and layout root start at the window size, which stays in place when no
                // custom size is chosen below.
                _popup = new Popup
                {
                    Child = this,
                    Width = LayoutRoot.Width = Window.Current.Bounds.Width,
                    Height = LayoutRoot.Height = Window.Current.Bounds.Height,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    IsOpen = true
                };

                // Width/Height of banner on 1080p = 750x610

                // Customise size check
                if (options.Width <= 0 && options.Height <= 0)
                {
                    // NaN fails the greater-than-zero check below, so the ad keeps filling the
                    // window.
                    options.Width = double.NaN;
                    options.Height = double.NaN;
                }
                else
                {
                    // Set minimum width/height restrictions
                    if (options.Height < 610)
                    {
                        options.Height = 610;
                    }
                    if (options.Width < 750)
                    {
                        options.Width = 750;
                    }
                }

                // For example, options of 500 by 0 were raised to 750 by 610 above, so the layout
                // root is fixed at 750x610 and centred.
                if (options.Height > 0 && options.Width > 0)
                {
                    LayoutRoot.Width = options.Width;
                    LayoutRoot.Height = options.Height;
                    _isCustomSize = true;
                }

                if (_isCustomSize)
                {
                    this.SetCenterScreen(this.LayoutRoot.Width, this.LayoutRoot.Height);
                }

                Window.Current.SizeChanged += Current_SizeChanged;

                this.Vm.Init(
                    WebView,
                    adCode,
                    tcs,
                    options,
                    () => DispatcherHelper.SafeInvoke(() => this.FadeInBehavior.Begin()));

                // The popup stays open until the result source completes.
                await tcs.Task;

                this.Close();
            }
        }

        private void Close()
        {
            // Show may not have opened a popup yet, so there is nothing to close.
            if (_popup == null)
            {
                return;
            }

            _popup.IsOpen = false;
            Window.Current.SizeChanged -= Current_SizeChanged;
        }

        private void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            if (_popup == null)
            {
                return;
            }

            _popup.Width = e.Size.Width;
            _popup.Height = e.Size.Height;

            if (_isCustomSize)
            {
                // A custom size keeps its fixed layout, so only the position is recomputed, using
                // the rendered size.
                this.SetCenterScreen(this.ActualWidth, this.ActualHeight);
            }
            else
            {
                LayoutRoot.Width = e.Size.Width;
                LayoutRoot.Height = e.Size.Height;
            }
        }

        private void SetCenterScreen(double refWidth, double refHeight)
        {
            // Maps the window content's origin into popup coordinates so the offsets below are
            // measured from the window.
            var point = Window.Current.Content.TransformToVisual(_popup).TransformPoint(new Windows.Foundation.Point(0, 0));

            // Half the spare space on each side; a 750x610 ad on a 1920x1080 window gives offsets
            // of 585 and 235.
            var dx = (Window.Current.Bounds.Width - refWidth) / 2;
            var dy = (Window.Current.Bounds.Height - refHeight) / 2;
            _popup.HorizontalOffset = point.X + dx;
            _popup.VerticalOffset = point.Y + dy;
        }
    }
}
