using Windows.ApplicationModel.Resources;

namespace SeldaLor.Utilities
{
    internal static class ResourceLoaderHelper
    {
        /// <summary>
        /// The library's localized string for the key, or an empty string when there is none.
        /// </summary>
        public static string GetString(string key)
        {
            try
            {
                return ResourceLoader.GetForViewIndependentUse("SeldaLor/Resources").GetString(key);
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
