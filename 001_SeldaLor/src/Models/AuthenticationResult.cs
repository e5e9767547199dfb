namespace SeldaLor.Models
{
    internal sealed class AuthenticationResult
    {
    }
}
