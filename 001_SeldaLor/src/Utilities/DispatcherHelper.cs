namespace SeldaLor.Utilities
{
    internal static class DispatcherHelper
    {
    }
}
