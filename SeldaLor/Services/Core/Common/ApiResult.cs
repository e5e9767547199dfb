/*
 * The result every public call hands back: an error code (zero for success), the server's or the
 * library's message, and a Tag carrying the parsed reply where a call has one.
 */
namespace SeldaLor.Services.Core.Common
{
    public sealed class ApiResult
    {
        public int ErrorCode { get; set; }

        public string ErrorMessage { get; set; }

        /// <summary>
        /// The parsed reply of a successful call, such as an AdUnit or an AssetItem.
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// True when ErrorCode is zero.
        /// </summary>
        public bool ReturnValue => ErrorCode == 0;

        public bool Success => ReturnValue;
    }
}
