using System.Collections.Generic;
using SeldaLor.Models.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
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

        /// <summary>
        /// The item's delete button: takes the item out of the list its combo box shows, whose
        /// owner then forgets the account.
        /// </summary>
        public void OnRemove(object sender, RoutedEventArgs e)
        {
            var current = sender as DependencyObject;
            while (current != null && !(current is ComboBoxItem))
            {
                current = Windows.UI.Xaml.Media.VisualTreeHelper.GetParent(current);
            }

            if (current is ComboBoxItem container && ItemsControl.ItemsControlFromItemContainer(container)?.ItemsSource is ICollection<HistoryUser> users)
            {
                users.Remove(this);
            }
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
