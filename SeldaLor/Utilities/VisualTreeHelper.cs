using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SeldaLor.Utilities
{
    internal static class VisualTreeHelper
    {
        /// <summary>
        /// The first panel of the window's content: the content itself when it is a panel,
        /// otherwise the first panel below it, or null.
        /// </summary>
        public static Panel GetRoot()
        {
            DependencyObject current = Window.Current?.Content;
            while (current != null && !(current is Panel))
            {
                current = Windows.UI.Xaml.Media.VisualTreeHelper.GetChildrenCount(current) > 0
                    ? Windows.UI.Xaml.Media.VisualTreeHelper.GetChild(current, 0)
                    : null;
            }

            return current as Panel;
        }
    }
}
