namespace SeldaLor.Models
{
    internal sealed class GoogleContentAdObject
    {
    }
    internal sealed class GoogleGameAdObject
    {
    }
}
