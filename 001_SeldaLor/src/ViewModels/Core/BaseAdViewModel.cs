namespace SeldaLor.ViewModels
{
    internal abstract class BaseAdViewModel : BaseViewModel
    {
    }
    internal abstract class BaseGoogleAdViewModel : BaseViewModel
    {
    }
}
