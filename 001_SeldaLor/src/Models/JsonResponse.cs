namespace SeldaLor.Models
{
    internal class JsonResponse
    {
    }
    internal sealed class ResultResponse
    {
    }
    internal sealed class AuthType
    {
    }
}
