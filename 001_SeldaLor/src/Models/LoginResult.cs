namespace SeldaLor.Models
{
    internal sealed class LoginResult
    {
    }
}
