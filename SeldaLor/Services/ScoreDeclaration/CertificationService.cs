/*
 * The real-name certification: the calls to the platform, the dialog that asks for the card, and
 * the ad toast shown after it.
 */
using System.Threading.Tasks;
using SeldaLor.Controls.Certification;
using SeldaLor.Models;
using SeldaLor.Models.Persistence;
using SeldaLor.Services.Advertisement;
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core.Common;
using SeldaLor.Utilities;
using Windows.UI.Xaml;

namespace SeldaLor.Services.ScoreDeclaration
{
    internal static class CertificationService
    {
        public static async Task<AsyncProcessResult> SendCertificateDataAsync(CertificationType cardType, string cardId, string realName)
        {
            return AsyncProcessResult.From(await new MAuthentication().CertificateAsync(cardType, cardId, realName).ConfigureAwait(false));
        }

        /// <summary>
        /// Data is the status the server reports.
        /// </summary>
        public static async Task<AsyncProcessResult> SendCertificationStatusGetCommandAsync()
        {
            return await Core.NetWork.HttpHandler.GetCertificationStatusAsync().ConfigureAwait(false);
        }
    }

    internal static class CertificationWindow
    {
        /// <summary>
        /// Shows CertificationPage over the window until the player submits a card: Data is its
        /// CertificationType, Message the card id and Description the name.
        /// </summary>
        public static Task<AsyncProcessResult> CreateAndShowWindow()
        {
            var tcs = new TaskCompletionSource<AsyncProcessResult>();
            return DispatcherHelper.ShowInPopupAsync(tcs, () =>
            {
                var page = new CertificationPage
                {
                    Width = Window.Current.Bounds.Width,
                    Height = Window.Current.Bounds.Height,
                };
                page.Vm.Tcs = tcs;
                return page;
            });
        }
    }

    internal static class WindowEventService
    {
        public static void ToastAd()
        {
            RootNavigationService.ToastAd(RootNavigationService.CurrentFrame);
        }
    }
}
