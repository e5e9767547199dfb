namespace SeldaLor.Models
{
    public sealed class PayCommand
    {
    }
}
