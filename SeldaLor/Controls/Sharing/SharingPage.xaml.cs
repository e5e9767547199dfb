/*
 * Hosts a web view for sharing and hands this page's navigation events to a view model created in
 * the constructor. The markup binds the web view, the close button, the address box and the
 * progress bar to that view model. The view model hears of every arrival and departure, but it is
 * told to clean up only when the page is left by going back.
 */
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using SeldaLor.ViewModels;

namespace SeldaLor.Controls.Sharing
{
    internal sealed partial class SharingPage : Page
    {
        public SharingPage()
        {
            this.InitializeComponent();
            // Vm is assigned in the constructor, before the page loads, because the markup's
            // x:Bind expressions read its members.
            this.Vm = new SharingViewModel();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            this.Vm?.OnNavigatedTo(e.NavigationMode, e.Parameter, e.SourcePageType);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            this.Vm?.OnNavigatedFrom(e.NavigationMode, e.Parameter, e.SourcePageType);
        }

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            base.OnNavigatingFrom(e);
            // Only Back navigation triggers OnCleanUp. Any other way of leaving the page skips it.
            if (e.NavigationMode == NavigationMode.Back)
            {
                this.Vm?.OnCleanUp();
            }
        }

        public SharingViewModel Vm { get; set; }
    }
}
