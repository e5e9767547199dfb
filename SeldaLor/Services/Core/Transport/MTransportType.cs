/*
 * Names three transport modes; Normal, being zero, is the default value.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using static SeldaLor.Services.Core.Common.AsyncProcessResult;

namespace SeldaLor.Services.Core.Transport
{
    internal enum MTransportType
    {
        Normal, //原版，传统的方式
        Stream, //文件流方式 
        Multipart, //远程分割
    }

}
