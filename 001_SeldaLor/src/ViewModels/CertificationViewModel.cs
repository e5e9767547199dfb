namespace SeldaLor.ViewModels
{
    internal sealed class CertificationViewModel : BaseViewModel
    {
    }
}
