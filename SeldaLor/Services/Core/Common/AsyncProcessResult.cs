/*
 * Declares a sealed result type implementing IAsyncProcessResultClass.
 */
namespace SeldaLor.Services.Core.Common
{
    public sealed class AsyncProcessResult : IAsyncProcessResultClass
    {
        public const string CompletedSuccessfully = "Completed_successfully";

        public static AsyncProcessResult SuccessResult => new AsyncProcessResult { Success = true, ResultCode = CompletedSuccessfully };

        public bool Success { get; set; }

        public string ResultCode { get; set; }

        public string Message { get; set; }

        public string Description { get; set; }

        public string StackTrace { get; set; }

        /// <summary>
        /// The payload: a JSON text from the server, or the object a step hands on.
        /// </summary>
        public object Data { get; set; }

        public static AsyncProcessResult Fail(string description)
        {
            return new AsyncProcessResult { ResultCode = "Failed", Description = description };
        }

        /// <summary>
        /// The success and payload of a platform call, with its error as the description.
        /// </summary>
        internal static AsyncProcessResult From(ApiResult result)
        {
            return result.ReturnValue
                ? new AsyncProcessResult { Success = true, ResultCode = CompletedSuccessfully, Data = result.Tag }
                : new AsyncProcessResult { ResultCode = result.ErrorCode.ToString(), Description = result.ErrorMessage };
        }

        /// <summary>
        /// Reads Data, a JSON text, as T; default when it is absent or not T.
        /// </summary>
        public static T DeserializeData<T>(AsyncProcessResult result)
        {
            return Utilities.JsonParseHelper.Deserialize(result?.Data as string, out T value) ? value : default;
        }
    }
}
