/*
 * Posts usage events and client exception reports to the platform's log server and reads its JSON
 * reply into an ApiResult. Both methods create a transport bound to this service, set a path and a
 * command key, and fill device and SDK fields. They then call the transport's helpers to add
 * default parameters and a sign parameter before sending. Replies for either command go through
 * ParseTrackEvent, which sets the error code from the server's code field.
 */
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using SeldaLor.Utilities;
using System;
using System.Threading.Tasks;

namespace SeldaLor.Services.LogicService
{
    internal class LogService : MService
    {
        private const string TRACKEVENT = "trackevent";
        private const string LOGEXCEPTION = "logexception";

        public LogService() : base()
        {
            RegisterCommand(TRACKEVENT, ParseTrackEvent);
            // Exception reports are mapped to the event parser, so both kinds of reply are read
            // the same way.
            RegisterCommand(LOGEXCEPTION, ParseTrackEvent);
        }

        #region zh_CN: 行为跟踪

        /// <summary>
        /// 提交行为数据。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="appKey"></param>
        /// <param name="eventName"></param>
        /// <param name="remark"></param>
        /// <param name="counter"></param>
        /// <returns>返回提交行为数据的状态和错误信息。</returns>
        public async Task<ApiResult> TrackEventAsync(MLog sender, string appKey, string eventName, string remark, int counter)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = TRACKEVENT;
            transport.Path = "log/sdk";

            var parameters = transport.Parameters;
            parameters.Add("app_key", appKey);
            parameters.Add("device_id", DeviceInfo.Info.DeviceId);
            // The session id comes from TrackEventManager rather than from the sender passed in.
            parameters.Add("session_id", TrackEventManager.SessionId.ToString());
            parameters.Add("sdk_ver", DeviceInfo.Info.SdkVersion);
            parameters.Add("event_id", eventName);
            parameters.Add("event_time", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
            parameters.Add("remark", remark);
            // counter is sent under login_num as a decimal string, so 3 becomes "3".
            parameters.Add("login_num", counter.ToString());

            // Default parameters are added after the call-specific ones, and the sign parameter is
            // added last of all.
            transport.TryAddDefaultParameters();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        /// <summary>
        /// 提交客户端异常信息。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="appKey"></param>
        /// <param name="message"></param>
        /// <param name="stacktrace"></param>
        /// <returns>返回提交客户端异常信息的状态和错误信息。</returns>
        public async Task<ApiResult> LogExceptionAsync(MLog sender, string appKey, string message, string stacktrace)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = LOGEXCEPTION;
            transport.Path = "log/exception";

            var parameters = transport.Parameters;
            parameters.Add("app_key", appKey);
            parameters.Add("device_id", DeviceInfo.Info.DeviceId);
            parameters.Add("message", message);
            parameters.Add("stacktrace", stacktrace);
            parameters.Add("sdk_flag", "1");
            parameters.Add("sdk_ver", DeviceInfo.Info.SdkVersion);

            // Unlike TrackEventAsync, this request also tries to add a token parameter, ahead of
            // the defaults and the sign.
            transport.TryAddTokenParameter();
            transport.TryAddDefaultParameters();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        private ApiResult ParseTrackEvent(MTransport transport, object target)
        {
            var result = new ApiResult();
            var json = target as string;
            // A null or empty body, or one that fails to deserialize, leaves the ApiResult at its
            // defaults.
            if (!string.IsNullOrEmpty(json) && JsonParseHelper.Deserialize<Models.JsonResponse>(json, out var data))
            {
                // Only the exact string "0" gives ErrorCode 0; any other code, such as "1", maps
                // to the fixed value 16777215, and the server's message is copied in both cases.
                result.ErrorCode = data.Code == "0" ? 0 : 16777215;
                result.ErrorMessage = data.Message;
            }
            return result;
        }

        #endregion
    }
}
