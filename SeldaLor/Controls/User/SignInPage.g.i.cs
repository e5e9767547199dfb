#pragma warning disable 1591

namespace SeldaLor.Controls.User
{
    /// <summary>
    /// SignInPage: the named elements of its markup and the loading of that markup.
    /// </summary>
    partial class SignInPage : global::Windows.UI.Xaml.Controls.Page
    {
        private global::Windows.UI.Xaml.VisualStateGroup CommonStates;
        private global::Windows.UI.Xaml.VisualState HiddenState;
        private global::Windows.UI.Xaml.VisualState VisibleState;
        private global::Windows.UI.Xaml.Controls.Border ErrorTipsContainer;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }

            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///SeldaLor/Controls/User/SignInPage.xaml"), global::Windows.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            CommonStates = (global::Windows.UI.Xaml.VisualStateGroup)this.FindName("CommonStates");
            HiddenState = (global::Windows.UI.Xaml.VisualState)this.FindName("HiddenState");
            VisibleState = (global::Windows.UI.Xaml.VisualState)this.FindName("VisibleState");
            ErrorTipsContainer = (global::Windows.UI.Xaml.Controls.Border)this.FindName("ErrorTipsContainer");
        }
    }
}

#pragma warning restore 1591
