using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;

namespace SeldaLor.Services.Core
{
    //解析api返回过来的参数
    internal delegate ApiResult ParseRequestResultCommand(MTransport transport, object target);
}
