namespace SeldaLor.Models
{
    internal sealed class UiLanguageItem
    {
    }
}
