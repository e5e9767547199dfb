/*
 * Backs the certification form. The page binds CardId and RealName, calls Certificate and awaits
 * Tcs. The form completes Tcs with a successful AsyncProcessResult that carries the trimmed card
 * number in Message and the trimmed name in Description. A blank field instead fills
 * ErrorTipsContent from the resources and raises IsTipsEnable, and CloseTips lowers it again. The
 * bound fields change through SetProperty, so bindings see each change.
 */
using System.Threading.Tasks;
using SeldaLor.Controls.Certification;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Utilities;
using SeldaLor.ViewModels.Core;

namespace SeldaLor.ViewModels
{
    /// <summary>
    /// The real-name form: an identity card number and a name. A filled form completes Tcs with the
    /// card; an empty field shows the tip instead.
    /// </summary>
    internal sealed class CertificationViewModel : BaseViewModel
    {
        private string _cardId;
        private string _realName;
        private string _errorTipsContent;
        private bool _isLoading;
        private bool _isTipsEnable;

        /// <summary>
        /// The page hands itself in; the form reads nothing from it.
        /// </summary>
        public CertificationViewModel(CertificationPage page)
        {
        }

        public TaskCompletionSource<AsyncProcessResult> Tcs { get; set; }

        public string CardId { get => _cardId; set => SetProperty(ref _cardId, value); }

        public string RealName { get => _realName; set => SetProperty(ref _realName, value); }

        public string ErrorTipsContent { get => _errorTipsContent; set => SetProperty(ref _errorTipsContent, value); }

        public bool IsLoading { get => _isLoading; set => SetProperty(ref _isLoading, value); }

        public bool IsTipsEnable { get => _isTipsEnable; set => SetProperty(ref _isTipsEnable, value); }

        public void Certificate()
        {
            // Trimming first means a field of only spaces counts as empty: "  " becomes "" and
            // shows the tip.
            var cardId = CardId?.Trim();
            var realName = RealName?.Trim();
            if (string.IsNullOrEmpty(cardId) || string.IsNullOrEmpty(realName))
            {
                ShowTips("TipsCertificationEmpty");
                return;
            }

            // Hides a tip left over from an earlier failed try before the result goes out.
            IsTipsEnable = false;
            // TrySetResult lets only the first call complete the task, so a second Certificate
            // after a success changes nothing; with no Tcs set, nothing is completed.
            Tcs?.TrySetResult(new AsyncProcessResult
            {
                Success = true,
                Data = CertificationType.IdCard,
                Message = cardId,
                Description = realName,
            });
        }

        public void CloseTips()
        {
            IsTipsEnable = false;
        }

        private void ShowTips(string resourceKey)
        {
            // When the key has no string, the helper gives an empty string and the tip still
            // opens, with no text.
            ErrorTipsContent = ResourceLoaderHelper.GetString(resourceKey);
            IsTipsEnable = true;
        }
    }
}
