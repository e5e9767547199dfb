using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;

namespace SeldaLor.Converters
{
    /// <summary>
    /// Shows an element while its flag is true; the parameter "R" reverses that, for the element
    /// that stands in its place.
    /// </summary>
    internal sealed class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            var visible = value is bool flag && flag;
            return visible != (parameter as string == "R") ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The pages bind visibility one way only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotSupportedException();
        }
    }
}
