namespace SeldaLor.Models.Core
{
    public abstract class NotifyBase
    {
    }
}
