namespace SeldaLor.Models.Persistence
{
    internal sealed class AppInfoDataPersistence
    {
    }
    internal sealed class UserDataPersistence
    {
    }
}
