namespace SeldaLor.Services.Core.NetWork
{
    internal static class HttpHandler
    {
    }
    internal static class HelperService
    {
    }
}
