using SeldaLor.ViewModels.Core;

namespace SeldaLor.ViewModels
{
    internal sealed class CertificationViewModel : BaseViewModel
    {
    }
}
