/*
 * One request of a logic service. The service sets the path (under the sender's host) or an
 * absolute Url, the parameters, and the command whose registered parser reads the reply body.
 * A GET sends the parameters in the query; a POST sends them as a form, or in the query when a
 * JSON body is set. The setting SELDALOR_SERVER (an environment variable such as
 * http://127.0.0.1:5000) sends every request to that server instead, keeping its path.
 */
using SeldaLor.Services.Core.Common;
using SeldaLor.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SeldaLor.Services.Core.Transport
{
    internal sealed class MTransport
    {
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// The key of the app, set by SetupAsync; requests are signed with it.
        /// </summary>
        public static string AppKey { get; set; }

        public static string ServerOverride { get; set; } = Environment.GetEnvironmentVariable("SELDALOR_SERVER");

        private readonly MService _service;

        private MTransport(MService service, MTransportType type)
        {
            _service = service;
            Type = type;
        }

        public static MTransport Create(MService service, MTransportType type = MTransportType.Normal)
        {
            return new MTransport(service, type);
        }

        public MTransportType Type { get; }

        public AsyncObject Sender { get; set; }

        public string ParseCommand { get; set; }

        public string Path { get; set; }

        public string Url { get; set; }

        public string Method { get; set; } = "GET";

        public string JsonContent { get; set; }

        public Dictionary<string, string> Parameters { get; } = new Dictionary<string, string>();

        /// <summary>
        /// A body sent as it is (a file upload, say); the parameters then go in the query.
        /// </summary>
        public HttpContent Content { get; set; }

        /// <summary>
        /// The signature of the parameters present now, under the app key.
        /// </summary>
        public string Sign()
        {
            return Sign(AppKey, Parameters);
        }

        /// <summary>
        /// The MD5 of the parameters as key=value pairs sorted by key and joined by '&amp;', followed
        /// by the key.
        /// </summary>
        public static string Sign(string key, IDictionary<string, string> parameters)
        {
            var text = string.Join("&", parameters.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + "=" + p.Value));
            return SecurityHelper.Md5(text + key);
        }

        public string AfSign(string secret, string text)
        {
            return SecurityHelper.HmacSha256(secret, text);
        }

        public string KochavaChecksum(string apiKey, string secretKey, string json)
        {
            return SecurityHelper.HmacSha256(secretKey, apiKey + json);
        }

        internal Uri RequestUri()
        {
            var target = !string.IsNullOrEmpty(Url) ? new Uri(Url) : new Uri($"https://{Sender?.Host}/{Path}");
            if (!string.IsNullOrEmpty(ServerOverride))
            {
                target = new Uri(new Uri(ServerOverride), target.PathAndQuery);
            }
            var sendQuery = Method != "POST" || JsonContent != null || Content != null;
            if (!sendQuery || Parameters.Count == 0)
            {
                return target;
            }
            var query = string.Join("&", Parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
            return new UriBuilder(target) { Query = string.IsNullOrEmpty(target.Query) ? query : target.Query.TrimStart('?') + "&" + query }.Uri;
        }

        /// <summary>
        /// Sends the request and hands the reply body to the parser of ParseCommand. A transport
        /// failure or an HTTP error status gives a failed result.
        /// </summary>
        public async Task<ApiResult> RequestAsync()
        {
            try
            {
                using var request = new HttpRequestMessage(Method == "POST" ? HttpMethod.Post : HttpMethod.Get, RequestUri());
                if (Content != null)
                {
                    request.Content = Content;
                }
                else if (JsonContent != null)
                {
                    request.Content = new StringContent(JsonContent, Encoding.UTF8, "application/json");
                }
                else if (Method == "POST")
                {
                    request.Content = new FormUrlEncodedContent(Parameters);
                }
                foreach (var header in _service.AdditionalHeaders)
                {
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                using var response = await Client.SendAsync(request).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    return ErrorHandler.MakeErrorResult((int)response.StatusCode);
                }
                var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                var parser = _service.GetCommand(ParseCommand);
                return parser != null ? parser(this, body) : new ApiResult();
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException || ex is UriFormatException)
            {
                return new ApiResult { ErrorCode = 16777215, ErrorMessage = ex.Message };
            }
        }
    }
}
