/*
 * Code-behind for an identity check page: it creates its view model with a reference to the page,
 * then passes load, unload and navigation events to it. The markup binds the loading bar, error
 * tip, text boxes and buttons to that view model.
 */
using SeldaLor.ViewModels;
#pragma warning disable CS1591, CS1573, CS0419, CS0105, CA1416, CA1303, CS0108, CS8785

namespace SeldaLor.Controls.Certification
{
    internal sealed partial class CertificationPage : Windows.UI.Xaml.Controls.Page
    {
        public CertificationViewModel Vm { get; set; }

        public CertificationPage()
        {
            InitializeComponent();
            this.Vm = new CertificationViewModel(this);
            // The null-conditional calls guard against Vm being replaced with null through its
            // public setter.
            this.Loaded += ((sender, e) => { Vm?.OnLoaded(); });
            this.Unloaded += ((sender, e) => { Vm?.OnUnloaded(); });
        }

        protected override void OnNavigatedTo(Windows.UI.Xaml.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            Vm?.OnNavigatedTo(e.NavigationMode, e.Parameter, e.SourcePageType);
        }

        protected override void OnNavigatedFrom(Windows.UI.Xaml.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            Vm?.OnNavigatedFrom(e.NavigationMode, e.Parameter, e.SourcePageType);
        }

        protected override void OnNavigatingFrom(Windows.UI.Xaml.Navigation.NavigatingCancelEventArgs e)
        {
            base.OnNavigatingFrom(e);
            // Cleanup runs only when leaving by back navigation, so the view model keeps its state
            // when another page is opened on top.
            if (e.NavigationMode == Windows.UI.Xaml.Navigation.NavigationMode.Back)
            {
                Vm?.OnCleanUp();
            }
        }
    }
}
