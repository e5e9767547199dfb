#pragma warning disable 1591

namespace SeldaLor.Controls.Payment
{
    /// <summary>
    /// PaymentPage: the named elements of its markup and the loading of that markup.
    /// </summary>
    partial class PaymentPage : global::Windows.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }

            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///SeldaLor/Controls/Payment/PaymentPage.xaml"), global::Windows.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
        }
    }
}

#pragma warning restore 1591
