namespace SeldaLor.Models
{
    internal sealed class PayInfo
    {
    }
}
