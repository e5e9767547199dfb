namespace SeldaLor.Models
{
    internal sealed class HistoryUser
    {
    }
}
