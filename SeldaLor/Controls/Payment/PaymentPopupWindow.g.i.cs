#pragma warning disable 1591

namespace SeldaLor.Controls.Payment
{
    /// <summary>
    /// PaymentPopupWindow: the named elements of its markup and the loading of that markup.
    /// </summary>
    partial class PaymentPopupWindow : global::Windows.UI.Xaml.Controls.UserControl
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
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///SeldaLor/Controls/Payment/PaymentPopupWindow.xaml"), global::Windows.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            Popup = (global::Windows.UI.Xaml.Controls.Primitives.Popup)this.FindName("Popup");
            LayoutRoot = (global::Windows.UI.Xaml.Controls.Grid)this.FindName("LayoutRoot");
            Frame = (global::Windows.UI.Xaml.Controls.Frame)this.FindName("Frame");
        }
    }
}

#pragma warning restore 1591
