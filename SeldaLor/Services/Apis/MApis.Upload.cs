/*
 * Hands a file stream that carries its content type to UploadService, together with this instance
 * and its Host, and returns the service's ApiResult.
 */
using System.Threading.Tasks;
using Windows.Storage.Streams;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.LogicService;

namespace SeldaLor.Services.Apis
{
    // ReSharper disable once InconsistentNaming
    internal class MUpload : AsyncObject
    {
        public MUpload()
        {
            Host = "api.platform.example";
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="fileStream">文件流，带内容类型</param>
        /// <returns></returns>
        public async Task<ApiResult> UploadAsync(IRandomAccessStreamWithContentType fileStream)
        {
            // This method neither rewinds nor disposes the stream.
            return await MServiceManager.GetService<UploadService>().UploadAsync(this, fileStream);
        }
    }
}
