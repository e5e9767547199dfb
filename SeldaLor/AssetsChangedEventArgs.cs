/*
 * Event args built only inside the library; GetAssetsCount always returns zero.
 */
namespace SeldaLor
{
    public sealed class AssetsChangedEventArgs
    {
        internal AssetsChangedEventArgs()
        {
        }

        public int GetAssetsCount()
        {
            return 0;
        }
    }
}

namespace SeldaLor
{
    public sealed partial class AssetsChangedEventArgs2
    {
        public global::System.Collections.Generic.IEnumerable<global::SeldaLor.Models.AssetItem> Assets { get; }

        public int EventType { get; }
    }
}
