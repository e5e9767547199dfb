#pragma warning disable 1591

namespace SeldaLor.Controls.User
{
    /// <summary>
    /// ThirdLoginPage: the named elements of its markup and the loading of that markup.
    /// </summary>
    partial class ThirdLoginPage : global::Windows.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }

            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///SeldaLor/Controls/User/ThirdLoginPage.xaml"), global::Windows.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
        }
    }
}

#pragma warning restore 1591
