/*
 * Hosts the page that shows the payment website and forwards its navigation events to a
 * PaymentViewModel created in the constructor. The XAML binds the browser, close button, address
 * box and progress bar to that view model. Cleanup runs only when the page is left by back
 * navigation.
 */
using SeldaLor.ViewModels;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace SeldaLor.Controls.Payment
{
    internal sealed partial class PaymentPage : Page
    {
        public PaymentPage()
        {
            this.InitializeComponent();
            this.Vm = new PaymentViewModel();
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

            // Other navigation modes leave the view model's state in place.
            if (e.NavigationMode == NavigationMode.Back)
            {
                Vm?.OnCleanUp();
            }
        }

        public PaymentViewModel Vm { get; set; }
    }
}
