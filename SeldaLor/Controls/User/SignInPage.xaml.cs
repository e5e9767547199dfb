#pragma warning disable 1591

namespace SeldaLor.Controls.User
{
    /// <summary>
    /// SignInPage
    /// </summary>
    internal sealed partial class SignInPage : global::Windows.UI.Xaml.Controls.Page
    {
        /// <summary>
        /// SeldaLor.Controls.User.SignInPage.SignInPage()
        /// </summary>
        public SignInPage()
        {
            this.InitializeComponent();
            this.Vm = new SeldaLor.ViewModels.SignInViewModel(this);
            
            Loaded += (s, e) => {
            Vm?.OnLoaded();
        };
            Unloaded += (s, e) => {
            Vm?.OnUnloaded();
        };
        }

        /// <summary>
        /// OnNavigatedTo(NavigationEventArgs)
        /// </summary>
        protected override void OnNavigatedTo(global::Windows.UI.Xaml.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            Vm?.OnNavigatedTo(e.NavigationMode, e.Parameter, e.SourcePageType);
        }

        /// <summary>
        /// OnNavigatedFrom(NavigationEventArgs)
        /// </summary>
        protected override void OnNavigatedFrom(global::Windows.UI.Xaml.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            Vm?.OnNavigatedFrom(e.NavigationMode, e.Parameter, e.SourcePageType);
        }

        /// <summary>
        /// OnNavigatingFrom(NavigatingCancelEventArgs)
        /// </summary>
        protected override void OnNavigatingFrom(global::Windows.UI.Xaml.Navigation.NavigatingCancelEventArgs e)
        {
            base.OnNavigatingFrom(e);
            if (e.NavigationMode == global::Windows.UI.Xaml.Navigation.NavigationMode.Back)
            {
                Vm?.OnCleanUp();
            }
        }

        /// <summary>
        /// SeldaLor.Controls.User.SignInPage.Vm
        /// </summary>
        public SeldaLor.ViewModels.SignInViewModel Vm
        {
            get;
            set;
        }
        
        /// <summary>
        /// SeldaLor.Controls.User.SignInPage.ComboBoxItemOnPointerEntered(object, PointerRoutedEventArgs)
        /// </summary>
        private void ComboBoxItemOnPointerEntered(object sender, global::Windows.UI.Xaml.Input.PointerRoutedEventArgs e)
        {
                (((global::Windows.UI.Xaml.FrameworkElement)sender).DataContext as SeldaLor.Models.HistoryUser)?.OnPointerEntered(sender, e);
        }
        
        /// <summary>
        /// SeldaLor.Controls.User.SignInPage.ComboBoxItemOnPointerExited(object, PointerRoutedEventArgs)
        /// </summary>
        private void ComboBoxItemOnPointerExited(object sender, global::Windows.UI.Xaml.Input.PointerRoutedEventArgs e)
        {
                (((global::Windows.UI.Xaml.FrameworkElement)sender).DataContext as SeldaLor.Models.HistoryUser)?.OnPointerExited(sender, e);
        }
    }
}

#pragma warning restore 1591
