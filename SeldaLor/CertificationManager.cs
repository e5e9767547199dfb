/*
 * Submits real-name identity data and reads back certification status. OpenCertificationAsync
 * shows a dialog window, and if the dialog returns a card type, passes the card id and name from
 * its Message and Description to CertificateAsync. CertificateAsync sends them, refreshes status
 * from the backend on success, and then triggers an ad toast.
 */
using System;
using System.Threading.Tasks;
using Windows.Foundation;

namespace SeldaLor
{
    using SeldaLor.Models;
    using SeldaLor.Models.Persistence;
    using SeldaLor.Services.Core.Common;
    using SeldaLor.Services.Core.NetWork;
    using SeldaLor.Services.ScoreDeclaration;
    public sealed class CertificationManager
    {
        [return: global::System.Runtime.InteropServices.WindowsRuntime.ReturnsAsync]
        public static async Task<AsyncProcessResult> CertificateAsync(CertificationType cardType, string cardId, string realName)
        {
            var result = await CertificationService.SendCertificateDataAsync(cardType, cardId, realName);

            if (result.Success)
            {
                // The refresh's own result is discarded; the caller receives the submit result.
                await HttpHandler.GetCertificationStatusAsync();
            }

            // Runs after both success and failure.
            WindowEventService.ToastAd();

            return result;
        }


        [return: global::System.Runtime.InteropServices.WindowsRuntime.ReturnsAsync]
        public static async Task<AsyncProcessResult> GetCertificationStatusAsync()
        {
            return await CertificationService.SendCertificationStatusGetCommandAsync();
        }

        [return: global::System.Runtime.InteropServices.WindowsRuntime.ReturnsAsync]
        public static async Task<AsyncProcessResult> OpenCertificationAsync()
        {
            AsyncProcessResult result;

            var windowResult = await CertificationWindow.CreateAndShowWindow();
            // A null result, or Data that is not a CertificationType, is treated as a
            // cancellation.
            if (windowResult?.Data is CertificationType cardType)
            {
                result = await CertificateAsync(cardType, windowResult.Message, windowResult.Description);

                if (result.Success)
                {
                    // On success, Data is replaced with the persisted CertificationStatus.
                    result.Data = UserDataPersistence.Instance.CertificationStatus;
                }
            }
            else
            {
                result = AsyncProcessResult.Fail("User canceled");
            }

            return result;
        }
    }
}
