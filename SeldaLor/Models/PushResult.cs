/*
 * An empty type for push-service response data, with an internal interface that has no members.
 */
namespace SeldaLor.Models
{
    /// <summary>
    /// 来自推送服务的响应中所需的数据。
    /// </summary>
    public sealed class PushResult : IPushResultClass
    {
    }

    internal interface IPushResultClass
    {
    }
}
