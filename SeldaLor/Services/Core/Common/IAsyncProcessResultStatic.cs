/*
 * Windows Runtime static-member interface that only AsyncProcessResult may implement, supplying a
 * SuccessResult instance.
 */
using Windows.Foundation.Metadata;

namespace SeldaLor.Services.Core.Common
{
    [Guid(0xD6B516CA, 0xDBEF, 0x5F72, 0x4C, 0xF5, 0x69, 0x8E, 0x36, 0x61, 0x3A, 0x0F)]
    [Version(16777216u)]
    [ExclusiveTo(typeof(AsyncProcessResult))]
    internal interface IAsyncProcessResultStatic
    {
        AsyncProcessResult SuccessResult { get; }
    }
}
