#pragma warning disable 1591

namespace SeldaLor.Controls.Sharing
{
    /// <summary>
    /// SharingChannelPage: the named elements of its markup and the loading of that markup.
    /// </summary>
    partial class SharingChannelPage : global::Windows.UI.Xaml.Controls.Page
    {
        private global::Windows.UI.Xaml.Controls.Grid LayoutRoot;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }

            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///SeldaLor/Controls/Sharing/SharingChannelPage.xaml"), global::Windows.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            LayoutRoot = (global::Windows.UI.Xaml.Controls.Grid)this.FindName("LayoutRoot");
        }
    }
}

#pragma warning restore 1591
