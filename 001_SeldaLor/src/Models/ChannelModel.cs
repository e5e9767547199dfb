namespace SeldaLor.Models
{
    internal sealed class ChannelModel
    {
    }
}
