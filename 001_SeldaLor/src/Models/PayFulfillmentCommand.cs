namespace SeldaLor.Models
{
    internal sealed class PayFulfillmentCommand
    {
    }
}
