namespace SeldaLor.Services.ScoreDeclaration
{
    internal static class CertificationService
    {
    }
    internal static class CertificationWindow
    {
    }
    internal static class WindowEventService
    {
    }
}
