namespace SeldaLor.Models
{
    public sealed class GoogleGameAdSettingOptions
    {
    }
}
