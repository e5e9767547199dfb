/*
 * Code-behind for the sign-in page. The constructor loads the markup, then creates a
 * SignInViewModel that is given the page itself. The page's Loaded, Unloaded and navigation events
 * are passed on to that view model, and leaving by going back also calls its OnCleanUp. Pointer
 * events on combo box items go to the HistoryUser each item is bound to.
 */
#pragma warning disable 1591

namespace SeldaLor.Controls.User
{
    internal sealed partial class SignInPage : global::Windows.UI.Xaml.Controls.Page
    {
        public SignInPage()
        {
            this.InitializeComponent();
            this.Vm = new SeldaLor.ViewModels.SignInViewModel(this);
            
            // Loaded and Unloaded can fire each time the page enters or leaves the visual tree,
            // and each time reaches the view model.
            Loaded += (s, e) => {
            Vm?.OnLoaded();
        };
            Unloaded += (s, e) => {
            Vm?.OnUnloaded();
        };
        }

        protected override void OnNavigatedTo(global::Windows.UI.Xaml.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            Vm?.OnNavigatedTo(e.NavigationMode, e.Parameter, e.SourcePageType);
        }

        protected override void OnNavigatedFrom(global::Windows.UI.Xaml.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            Vm?.OnNavigatedFrom(e.NavigationMode, e.Parameter, e.SourcePageType);
        }

        protected override void OnNavigatingFrom(global::Windows.UI.Xaml.Navigation.NavigatingCancelEventArgs e)
        {
            base.OnNavigatingFrom(e);
            // Forward navigation away keeps the view model's state; only going back cleans it up.
            if (e.NavigationMode == global::Windows.UI.Xaml.Navigation.NavigationMode.Back)
            {
                Vm?.OnCleanUp();
            }
        }

        public SeldaLor.ViewModels.SignInViewModel Vm
        {
            get;
            set;
        }
        
        /// <summary>
        /// A sender whose DataContext is not a HistoryUser is ignored, but a sender that is not a
        /// FrameworkElement makes the cast throw.
        /// </summary>
        private void ComboBoxItemOnPointerEntered(object sender, global::Windows.UI.Xaml.Input.PointerRoutedEventArgs e)
        {
                (((global::Windows.UI.Xaml.FrameworkElement)sender).DataContext as SeldaLor.Models.HistoryUser)?.OnPointerEntered(sender, e);
        }
        
        private void ComboBoxItemOnPointerExited(object sender, global::Windows.UI.Xaml.Input.PointerRoutedEventArgs e)
        {
                (((global::Windows.UI.Xaml.FrameworkElement)sender).DataContext as SeldaLor.Models.HistoryUser)?.OnPointerExited(sender, e);
        }
    }
}

#pragma warning restore 1591
