/*
 * Creates its own view model and forwards each navigation arrival and departure to it with the
 * mode, parameter and source page type, while the markup binds sizing, loading state and close
 * actions to it.
 */
using SeldaLor.ViewModels;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace SeldaLor.Controls.User;

internal sealed partial class ThirdLoginPage
{
    public ThirdLoginPage()
    {
        InitializeComponent();
        // Set after InitializeComponent.
        Vm = new ThirdLoginViewModel();
    }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        Vm?.OnNavigatedTo(e.NavigationMode, e.Parameter, e.SourcePageType);
    }

    protected override void OnNavigatedFrom(NavigationEventArgs e)
    {
        base.OnNavigatedFrom(e);
        Vm?.OnNavigatedFrom(e.NavigationMode, e.Parameter, e.SourcePageType);
    }

    protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
    {
        base.OnNavigatingFrom(e);

        // Cleanup runs only on back navigation; other modes leave the view model untouched.
        if (e.NavigationMode is NavigationMode.Back)
        {
            Vm?.OnCleanUp();
        }
    }

    public ThirdLoginViewModel Vm { get; set; }
}
