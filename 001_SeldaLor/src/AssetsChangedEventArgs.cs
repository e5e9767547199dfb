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
