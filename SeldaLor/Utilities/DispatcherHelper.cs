using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.Core;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls.Primitives;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// Runs work on the main view's UI thread; without a UI thread, or on it, the work runs at once.
    /// </summary>
    internal static class DispatcherHelper
    {
        private static CoreDispatcher GetDispatcher() =>
            DeviceInfo.Read(() => CoreApplication.MainView?.CoreWindow?.Dispatcher, null);

        public static void SafeInvoke(Action action)
        {
            var dispatcher = GetDispatcher();
            if (dispatcher == null || dispatcher.HasThreadAccess)
            {
                action();
                return;
            }

            _ = dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => action());
        }

        public static async Task SafeInvokeAsync(Func<Task> action)
        {
            var dispatcher = GetDispatcher();
            if (dispatcher == null || dispatcher.HasThreadAccess)
            {
                await action();
                return;
            }

            var tcs = new TaskCompletionSource<bool>();
            await dispatcher.RunAsync(CoreDispatcherPriority.Normal, async () =>
            {
                try
                {
                    await action();
                    tcs.TrySetResult(true);
                }
                catch (Exception ex)
                {
                    tcs.TrySetException(ex);
                }
            });
            await tcs.Task;
        }

        /// <summary>
        /// Shows the element that create builds on the UI thread in a popup over the window until
        /// tcs completes, then closes it. A null element, or a tcs already completed by then,
        /// shows nothing.
        /// </summary>
        public static async Task<T> ShowInPopupAsync<T>(TaskCompletionSource<T> tcs, Func<UIElement> create)
        {
            Popup popup = null;
            SafeInvoke(() =>
            {
                var child = create();
                if (child != null && !tcs.Task.IsCompleted)
                {
                    popup = new Popup { Child = child, IsOpen = true };
                }
            });
            var result = await tcs.Task;
            SafeInvoke(() => { if (popup != null) popup.IsOpen = false; });
            return result;
        }
    }
}
