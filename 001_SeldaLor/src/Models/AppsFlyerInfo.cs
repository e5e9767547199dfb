namespace SeldaLor.Models
{
    internal sealed class AppsFlyerInfo
    {
    }
}
