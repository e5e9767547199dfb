/*
 * Lists async process stages; Start is zero, hence the default value.
 */
namespace SeldaLor.Services.Core.Common
{
    internal enum AsyncProcessState
    {
        Start,
        Processing,
        Success,
        Failed,
    }
}
