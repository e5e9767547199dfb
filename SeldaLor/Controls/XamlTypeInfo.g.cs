#pragma warning disable 1591

namespace SeldaLor.SeldaLor_XamlTypeInfo
{
    /// <summary>
    /// Type lookup for the pages' markup, built only where no XAML compiler runs: there no markup
    /// is compiled and no type of this library is listed. On Windows the compiler generates the
    /// lookup of the library's types (the pages and the converters their markup names).
    /// </summary>
    internal partial class XamlTypeInfoProvider
    {
        public global::Windows.UI.Xaml.Markup.IXamlType GetXamlTypeByType(global::System.Type type)
        {
            return null;
        }

        public global::Windows.UI.Xaml.Markup.IXamlType GetXamlTypeByName(string typeName)
        {
            return null;
        }
    }
}

#pragma warning restore 1591
