using SeldaLor.Models.Core;
using Windows.UI.Xaml.Input;

namespace SeldaLor.Models
{
    /// <summary>
    /// An account signed in before on this device, listed for signing in again.
    /// </summary>
    internal sealed class HistoryUser : NotifyBase
    {
        private bool _isPointerOver;

        public string Account { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// True while the pointer is over the item, so its delete button shows.
        /// </summary>
        public bool IsPointerOver
        {
            get => _isPointerOver;
            set => SetProperty(ref _isPointerOver, value);
        }

        public void OnPointerEntered(object sender, PointerRoutedEventArgs e)
        {
            IsPointerOver = true;
        }

        public void OnPointerExited(object sender, PointerRoutedEventArgs e)
        {
            IsPointerOver = false;
        }
    }

    /// <summary>
    /// The accounts this device keeps: the last user's id and the history list.
    /// </summary>
    internal sealed class CacheUserData
    {
        public string User { get; set; }

        public System.Collections.Generic.List<HistoryUser> ComboUsers { get; } = new System.Collections.Generic.List<HistoryUser>();
    }

    internal sealed class BindingStatus
    {
        public bool IsBindEmail { get; set; }

        public bool IsBindPhone { get; set; }
    }

    internal sealed class GuestAccountInfo
    {
        public string Account { get; set; }

        public string Password { get; set; }
    }
}
