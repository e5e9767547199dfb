/*
 * Makes the failed ApiResult for an error code.
 */
using SeldaLor.Services.Core.Common;

namespace SeldaLor.Services.Core.Transport
{
    internal enum ErrorCode
    {
        UserCannel = 1001,
        ShareFail = 1002,
    }

    internal static class ErrorHandler
    {
        /// <summary>
        /// The message is just the number as text; for example, an HTTP 404 status gives ErrorCode
        /// 404 and message "404".
        /// </summary>
        public static ApiResult MakeErrorResult(int errorCode)
        {
            return new ApiResult { ErrorCode = errorCode, ErrorMessage = errorCode.ToString() };
        }

        /// <summary>
        /// The message is the member's name; for example, ShareFail gives ErrorCode 1002 and
        /// message "ShareFail".
        /// </summary>
        public static ApiResult MakeErrorResult(ErrorCode errorCode)
        {
            return new ApiResult { ErrorCode = (int)errorCode, ErrorMessage = errorCode.ToString() };
        }
    }
}
