#pragma warning disable 1591

namespace SeldaLor.Controls.Advertising
{
    /// <summary>
    /// GoogleGameAdControl: the named elements of its markup and the loading of that markup.
    /// </summary>
    partial class GoogleGameAdControl : global::Windows.UI.Xaml.Controls.UserControl
    {
        private global::Windows.UI.Xaml.Controls.Grid LayoutRoot;
        private global::Windows.UI.Xaml.Media.Animation.Storyboard FadeInBehavior;
        private global::Windows.UI.Xaml.Controls.WebView WebView;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }

            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///SeldaLor/Controls/Advertising/GoogleGameAdControl.xaml"), global::Windows.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            LayoutRoot = (global::Windows.UI.Xaml.Controls.Grid)this.FindName("LayoutRoot");
            FadeInBehavior = (global::Windows.UI.Xaml.Media.Animation.Storyboard)this.FindName("FadeInBehavior");
            WebView = (global::Windows.UI.Xaml.Controls.WebView)this.FindName("WebView");
        }
    }
}

#pragma warning restore 1591
