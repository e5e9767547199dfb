namespace SeldaLor.Models
{
    internal sealed class AdvertisementDisplayItem
    {
    }
}
