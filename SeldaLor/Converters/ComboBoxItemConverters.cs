using System;
using SeldaLor.Models;
using Windows.UI.Xaml.Data;

namespace SeldaLor.Converters
{
    /// <summary>
    /// Binds a combo box's SelectedItem, an object, to a view model property of the item's type:
    /// the item goes to the box unchanged, and a selection of any other type comes back as null.
    /// </summary>
    internal abstract class ComboBoxItemConverter<T> : IValueConverter where T : class
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            return value as T;
        }
    }

    internal sealed class CountryCodeToComboBoxItemConverter : ComboBoxItemConverter<CountryCodeInfo>
    {
    }

    internal sealed class ComboUserToComboBoxItemConverter : ComboBoxItemConverter<HistoryUser>
    {
    }

    internal sealed class UiLanguageItemToComboBoxItemConverter : ComboBoxItemConverter<UiLanguageItem>
    {
    }
}
