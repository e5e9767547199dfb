/*
 * Declares a sealed result type implementing IAsyncProcessResultClass.
 */
namespace SeldaLor.Services.Core.Common
{
    public sealed class AsyncProcessResult : IAsyncProcessResultClass
    {
    }
}
