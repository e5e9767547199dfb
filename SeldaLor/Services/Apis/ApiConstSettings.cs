/*
 * Holds two host-name constants, kept internal to this assembly.
 */
namespace SeldaLor.Services.Apis
{
    internal static class ApiConstSettings
    {
        public const string MgHost = "api.gamehub.example";
        public const string MgLogHost = "www.gamehub.example";
    }
}
