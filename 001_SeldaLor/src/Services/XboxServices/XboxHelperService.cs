namespace SeldaLor.XboxServices
{
    internal static class XboxHelperService
    {
    }
}
