/*
 * Shows a popup sized to the whole window whose frame hosts PaymentChannelPage for one purchase.
 * Setting IsOpen to true passes PayObject, Tcs, the frame and a callback that sets IsOpen back to
 * false to that page. PayObject and Tcs must therefore be set before opening. Closing detaches the
 * resize handler and clears the frame, and every open or close sends the new state to
 * FireUnitySetInputEvent.
 */
using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SeldaLor.Controls.Payment
{
    internal sealed partial class PaymentPopupWindow : UserControl
    {
        private bool _isOpen;

        public PaymentPopupWindow()
        {
            InitializeComponent();

            // The constructor sizes the popup to the current window bounds, and the handler
            // resizes it as the window changes.
            Popup.Width = LayoutRoot.Width = Window.Current.Bounds.Width;
            Popup.Height = LayoutRoot.Height = Window.Current.Bounds.Height;
            Window.Current.SizeChanged += Current_SizeChanged;
        }

        void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            Popup.Width = LayoutRoot.Width = e.Size.Width;
            Popup.Height = LayoutRoot.Height = e.Size.Height;
        }

        public bool IsOpen
        {
            get
            {
                return _isOpen;
            }
            set
            {
                // An unchanged value returns early, so SetState and the input event run only on a
                // real change.
                if (_isOpen == value)
                    return;

                _isOpen = value;

                SetState();
            }
        }

        private void SetState()
        {
            if (IsOpen)
            {
                var param = new PaymentChannelNavigationParam { PayObject = PayObject, Tcs = Tcs, Callback = () => IsOpen = false, CurrentFrame = Frame };
                Frame.Navigate(typeof(PaymentChannelPage), param);
            }
            else
            {
                // Detaching the handler means the window no longer holds a reference to this
                // control.
                Window.Current.SizeChanged -= Current_SizeChanged;
                Frame.Content = null;
            }

            Popup.IsOpen = IsOpen;
            ApplicationManager2.FireUnitySetInputEvent(IsOpen);
        }

        public PayCommand PayObject { get; set; }

        public TaskCompletionSource<ApiResult> Tcs { get; set; }
    }
}
