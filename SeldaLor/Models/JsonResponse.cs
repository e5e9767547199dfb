using System.Collections.Generic;

namespace SeldaLor.Models
{
    /// <summary>
    /// The server's JSON envelope: Code "0" is success, Data the payload.
    /// </summary>
    internal class JsonResponse
    {
        public string Code { get; set; }

        public string Message { get; set; }

        public object Data { get; set; }
    }

    /// <summary>
    /// The server's XML result: Result "success", or an error code and message.
    /// </summary>
    public sealed class ResultResponse
    {
        public string Result { get; set; }

        public string ErrCode { get; set; }

        public string ErrMsg { get; set; }
    }

    /// <summary>
    /// The language reply: the third-party login providers the server offers.
    /// </summary>
    internal sealed class LanguageResponse
    {
        public string Code { get; set; }

        public List<AuthType> Data { get; set; }
    }

    internal sealed class AuthType
    {
        public string Id { get; set; }

        public string Icon { get; set; }

        public string Path { get; set; }

        public bool Used { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
