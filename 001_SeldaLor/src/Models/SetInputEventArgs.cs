namespace SeldaLor.Models
{
    public sealed class SetInputEventArgs
    {
    }
}
