/*
 * Code-behind for the sharing-provider pop-up: the constructor creates the view model that the
 * markup binds to, and each navigation override passes the event's mode, parameter and source page
 * type on to it. Leaving by going back also asks the view model to clean up.
 */
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using SeldaLor.ViewModels;

namespace SeldaLor.Controls.Sharing
{
    internal sealed partial class SharingChannelPage : Page
    {
        public SharingChannelPage()
        {
            this.InitializeComponent();
            this.Vm = new SharingChannelViewModel();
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

            // Only back navigation triggers cleanup, so navigating forward away from the page
            // keeps the view model's state.
            if (e.NavigationMode == NavigationMode.Back)
            {
                this.Vm?.OnCleanUp();
            }
        }

        /// <summary>
        /// Public setter lets Vm be replaced or nulled, hence the null-conditional calls above.
        /// </summary>
        public SharingChannelViewModel Vm { get; set; }
    }
}
