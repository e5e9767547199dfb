using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.Core;
using Windows.UI.Core;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// Runs work on the main view's UI thread; without a UI thread, or on it, the work runs at once.
    /// </summary>
    internal static class DispatcherHelper
    {
        private static CoreDispatcher GetDispatcher()
        {
            try
            {
                return CoreApplication.MainView?.CoreWindow?.Dispatcher;
            }
            catch
            {
                return null;
            }
        }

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
    }
}
