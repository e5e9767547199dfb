namespace SeldaLor.Models
{
    internal sealed class AdOptions
    {
    }
    internal sealed class AdContentOptions
    {
    }
}
