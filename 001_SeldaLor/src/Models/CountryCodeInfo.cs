namespace SeldaLor.Models
{
    internal sealed class CountryCodeInfo
    {
    }
}
