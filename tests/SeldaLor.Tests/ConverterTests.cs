/*
 * Checks three XAML value converters on their edge cases. A parameter inverts the
 * boolean-to-visibility mapping. An undecided check box value of null converts back to false. The
 * country converter hands a CountryCodeInfo back as the same instance but gives null for an item
 * of any other type.
 */
using SeldaLor.Converters;
using SeldaLor.Models;
using Windows.UI.Xaml;
using Xunit;

namespace SeldaLor.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void ConvertersMapFlagsUndecidedBoxesAndForeignSelections()
        {
            var visibility = new BooleanToVisibilityConverter();
            Assert.Equal(Visibility.Visible, visibility.Convert(true, typeof(Visibility), null, string.Empty));
            Assert.Equal(Visibility.Collapsed, visibility.Convert(false, typeof(Visibility), null, string.Empty));
            // With "R" as the parameter the mapping is inverted: true collapses and false shows.
            Assert.Equal(Visibility.Collapsed, visibility.Convert(true, typeof(Visibility), "R", string.Empty));
            Assert.Equal(Visibility.Visible, visibility.Convert(false, typeof(Visibility), "R", string.Empty));

            var checkBox = new NullableBooleanConverter();
            Assert.Equal(false, checkBox.ConvertBack(null, typeof(bool), null, string.Empty));
            Assert.Equal(true, checkBox.ConvertBack(true, typeof(bool), null, string.Empty));

            var country = new CountryCodeToComboBoxItemConverter();
            var item = new CountryCodeInfo { Code = "CN" };
            Assert.Same(item, country.ConvertBack(item, typeof(CountryCodeInfo), null, string.Empty));
            // A HistoryUser is a selection of another type, so ConvertBack gives null instead of
            // failing on a cast.
            Assert.Null(country.ConvertBack(new HistoryUser(), typeof(CountryCodeInfo), null, string.Empty));
        }
    }
}
