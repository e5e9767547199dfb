/*
 * A result shape: a success flag and an untyped data payload.
 */
namespace SeldaLor.Services.Core.Common
{
    internal interface IAsyncProcessResultClass
    {
        bool Success { get; set; }

        object Data { get; set; }
    }
}
