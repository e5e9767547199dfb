using System;
using Windows.UI.Xaml.Data;

namespace SeldaLor.Converters
{
    /// <summary>
    /// Binds a check box's three-state IsChecked to a plain flag: an undecided box counts as
    /// unchecked.
    /// </summary>
    internal sealed class NullableBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            return value is bool flag && flag;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            return value is bool flag && flag;
        }
    }
}
