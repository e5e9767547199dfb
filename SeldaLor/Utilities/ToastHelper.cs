/*
 * Shows a rounded, mostly opaque black box with white text in a Popup that is centred across the
 * window and placed 80% of the way down, then closes it after the duration. The work goes through
 * DispatcherHelper.SafeInvoke, so it is queued to the UI thread when one exists. The async lambda
 * becomes an async void Action, so ShowToast returns before the toast closes.
 */
using System;
using System.Threading.Tasks;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Media;

namespace SeldaLor.Utilities
{
    internal static class ToastHelper
    {
        /// <summary>
        /// Shows the text near the bottom of the window for the given time.
        /// </summary>
        public static void ShowToast(string text, TimeSpan duration)
        {
            DispatcherHelper.SafeInvoke(async () =>
            {
                var bounds = Window.Current.Bounds;
                var border = new Border
                {
                    Background = new SolidColorBrush(Color.FromArgb(0xCC, 0, 0, 0)),
                    CornerRadius = new CornerRadius(4),
                    Padding = new Thickness(16, 8, 16, 8),
                    Child = new TextBlock { Text = text ?? string.Empty, Foreground = new SolidColorBrush(Colors.White) },
                };
                // Measuring first fills DesiredSize, which the centring needs: a window 1000 wide
                // and a box 200 wide give an offset of (1000 - 200) / 2 = 400.
                border.Measure(new Windows.Foundation.Size(bounds.Width, bounds.Height));
                var popup = new Popup
                {
                    Child = border,
                    HorizontalOffset = (bounds.Width - border.DesiredSize.Width) / 2,
                    VerticalOffset = bounds.Height * 0.8,
                    IsOpen = true,
                };
                await Task.Delay(duration);
                popup.IsOpen = false;
            });
        }
    }
}
