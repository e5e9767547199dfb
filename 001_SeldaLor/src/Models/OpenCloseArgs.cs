namespace SeldaLor.Models
{
    public sealed class OpenCloseArgs
    {
    }
}
