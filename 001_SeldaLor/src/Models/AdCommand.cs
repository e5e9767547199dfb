namespace SeldaLor.Models
{
    internal sealed class AdEventArgs
    {
    }
}
