using Windows.ApplicationModel.Resources;

namespace SeldaLor.Utilities
{
    internal static class ResourceLoaderHelper
    {
        /// <summary>
        /// The library's localized string for the key, or an empty string when there is none (as
        /// where no Windows Runtime is present).
        /// </summary>
        public static string GetString(string key)
        {
            return DeviceInfo.Read(() => ResourceLoader.GetForViewIndependentUse("SeldaLor/Resources").GetString(key), string.Empty);
        }
    }
}
