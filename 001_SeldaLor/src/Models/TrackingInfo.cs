namespace SeldaLor.Models
{
    internal sealed class TrackingInfo
    {
    }
}
