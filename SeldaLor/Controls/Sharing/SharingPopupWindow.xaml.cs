/*
 * Shows a popup that fills the window, with a frame inside it. Setting IsOpen to true makes the
 * frame navigate to SharingChannelPage. It passes ShareObject, Tcs, the frame, and a callback that
 * closes the popup. ShareObject and Tcs should therefore be set before opening. The size follows
 * the window through a SizeChanged handler that is added in the constructor and removed on close.
 * Each change of open state is also reported through FireUnitySetInputEvent.
 */
using Windows.UI.Core;
using Windows.UI.Xaml.Controls;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;

namespace SeldaLor.Controls.Sharing
{
    internal sealed partial class SharingPopupWindow : UserControl
    {
        private bool _isOpen;

        public SharingPopupWindow()
        {
            this.InitializeComponent();
            // The chained assignment gives the popup and its root grid the same width. The next
            // line does the same for height, so the popup starts at full window size.
            this.Popup.Width = this.LayoutRoot.Width = Windows.UI.Xaml.Window.Current.Bounds.Width;
            this.Popup.Height = this.LayoutRoot.Height = Windows.UI.Xaml.Window.Current.Bounds.Height;
            Windows.UI.Xaml.Window.Current.SizeChanged += this.Current_SizeChanged;
        }

        private void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            this.Popup.Width = this.LayoutRoot.Width = e.Size.Width;
            this.Popup.Height = this.LayoutRoot.Height = e.Size.Height;
        }

        public bool IsOpen
        {
            get
            {
                return this._isOpen;
            }
            set
            {
                // Setting the current value again returns early. SetState, the navigation and the
                // input event then run only on a real change of state.
                if (this._isOpen == value)
                    return;
                this._isOpen = value;
                this.SetState();
            }
        }

        private void SetState()
        {
            if (this.IsOpen)
            {
                // The callback sets IsOpen to false, so the channel page can close this popup
                // through the same path.
                var parameters = new SharingChannelNavigationParam()
                {
                    ShareObject = this.ShareObject,
                    Tcs = this.Tcs,
                    Callback = () => { this.IsOpen = false; },
                    CurrentFrame = this.Frame,
                };
                this.Frame.Navigate(typeof(SharingChannelPage), parameters);
            }
            else
            {
                Windows.UI.Xaml.Window.Current.SizeChanged -= this.Current_SizeChanged;
                // Clearing the frame's content removes the channel page from the popup.
                this.Frame.Content = null;
            }
            this.Popup.IsOpen = this.IsOpen;
            ApplicationManager2.FireUnitySetInputEvent(this.IsOpen);
        }

        public SharingCommand2 ShareObject { get; set; }

        /// <summary>
        /// This is only handed on to the channel page inside the navigation parameter. Nothing in
        /// this control completes it.
        /// </summary>
        public System.Threading.Tasks.TaskCompletionSource<ApiResult> Tcs { get; set; }
    }
}
