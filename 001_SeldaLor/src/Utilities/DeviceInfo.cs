namespace SeldaLor.Utilities
{
    internal sealed class DeviceInfo
    {
    }
}
