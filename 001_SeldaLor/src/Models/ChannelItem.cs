namespace SeldaLor.Models
{
    internal sealed class ChannelItem
    {
    }
}
