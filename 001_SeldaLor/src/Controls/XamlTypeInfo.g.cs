#pragma warning disable 1591

namespace SeldaLor.SeldaLor_XamlTypeInfo
{
    /// <summary>
    /// Type lookup for the pages' markup. The markup names only framework types, which the
    /// framework's own provider resolves, so no type of this library is listed here.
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
