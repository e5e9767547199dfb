#pragma warning disable 1591

namespace SeldaLor.Controls.Sharing
{
    /// <summary>
    /// SharingPopupWindow: the named elements of its markup and the loading of that markup.
    /// </summary>
    partial class SharingPopupWindow : global::Windows.UI.Xaml.Controls.UserControl
    {
        private global::Windows.UI.Xaml.Controls.Primitives.Popup Popup;
        private global::Windows.UI.Xaml.Controls.Grid LayoutRoot;
        private global::Windows.UI.Xaml.Controls.Frame Frame;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }

            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///SeldaLor/Controls/Sharing/SharingPopupWindow.xaml"), global::Windows.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            Popup = (global::Windows.UI.Xaml.Controls.Primitives.Popup)this.FindName("Popup");
            LayoutRoot = (global::Windows.UI.Xaml.Controls.Grid)this.FindName("LayoutRoot");
            Frame = (global::Windows.UI.Xaml.Controls.Frame)this.FindName("Frame");
        }
    }
}

#pragma warning restore 1591
