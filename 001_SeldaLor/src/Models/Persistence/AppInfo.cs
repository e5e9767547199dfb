namespace SeldaLor.Models.Persistence
{
    public sealed class AppInfo
    {
    }
}
