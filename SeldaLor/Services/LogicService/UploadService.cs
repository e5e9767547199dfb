/*
 * Uploads a file to the platform and reads its JSON reply: Code "0" gives the file's address in
 * Tag; any other code fails with the server's message.
 */
using SeldaLor.Models;
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using SeldaLor.Utilities;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Windows.Storage.Streams;

namespace SeldaLor.Services.LogicService
{
    /// <summary>
    /// Sends one image to the platform per call and registers the parser that reads the platform's
    /// reply to the upload.
    /// </summary>
    internal class UploadService : MService
    {
        private const string UPLOAD = "upload";

        public UploadService()
        {
            RegisterCommand(UPLOAD, ParseUpload);
        }

        /// <summary>
        /// This is a POST with Content set, so MTransport sends the multipart body and moves the
        /// token, default and sign parameters into the query string.
        /// </summary>
        public async Task<ApiResult> UploadAsync(MUpload sender, IRandomAccessStreamWithContentType fileStream)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = UPLOAD;
            transport.Path = "upload/image";
            transport.Method = "POST";

            var file = new StreamContent(fileStream.AsStreamForRead());
            // The part's media type is taken from the stream's ContentType; an empty or malformed
            // value makes Parse throw here, before any request is sent.
            file.Headers.ContentType = MediaTypeHeaderValue.Parse(fileStream.ContentType);
            var content = new MultipartFormDataContent();
            // The form field is named "file" and its file name is always "image", whatever the
            // source file was called.
            content.Add(file, "file", "image");
            transport.Content = content;

            transport.TryAddTokenParameter();
            transport.TryAddDefaultParameters();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        /// <summary>
        /// On Code "0", Data becomes the text in Tag; on any other code the server's message is
        /// kept and Tag stays null.
        /// </summary>
        private ApiResult ParseUpload(MTransport transport, object target)
        {
            var result = new ApiResult();
            if (target is string json && JsonParseHelper.Deserialize(json, out JsonResponse info))
            {
                result.ErrorCode = info.Code == "0" ? 0 : 16777215;
                result.ErrorMessage = info.Message;
                if (info.Code == "0")
                {
                    result.Tag = info.Data?.ToString();
                }
            }
            return result;
        }
    }
}
