/*
 * Opens SignInPage over the window for a player who isn't signed in: a frame the size of the
 * window navigates to the page, and the popup stays until the page's sign-in, sign-up or bind
 * ends in FireCallback.
 */
using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Utilities;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;

namespace SeldaLor.Controls.User
{
    internal static class SignInWindow
    {
        /// <summary>
        /// Answers the page's result: on success its Tag is the signed-in player.
        /// </summary>
        public static Task<ApiResult> ShowAsync()
        {
            var tcs = new TaskCompletionSource<ApiResult>();
            return DispatcherHelper.ShowInPopupAsync(tcs, () =>
            {
                var frame = new Frame { Width = Window.Current.Bounds.Width, Height = Window.Current.Bounds.Height };
                frame.Navigate(typeof(SignInPage), new SignInNavigationParam
                {
                    Tcs = tcs,
                    Callback = () => { if (frame.Parent is Popup popup) popup.IsOpen = false; },
                    CurrentFrame = frame,
                    DisplayIndex = -1,
                });
                return frame;
            });
        }
    }
}
