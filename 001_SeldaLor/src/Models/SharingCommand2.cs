namespace SeldaLor.Models
{
    public sealed class SharingCommand2
    {
    }
}
