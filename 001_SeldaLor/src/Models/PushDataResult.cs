namespace SeldaLor.Models
{
    public sealed class PushDataResult
    {
    }
    public sealed class PushPayload
    {
    }
    public sealed class SdkActionInfo
    {
    }
}
