/*
 * Sends four marketing-attribution events (install, app open, login and purchase) to the Kochava
 * tracking endpoint as hand-built JSON POST bodies. Each public method runs the same sequence: it
 * creates a transport bound to this service and sets the POST method, sender, parse command and
 * URL. It then builds the JSON from the sender's CommonInfo and computes a checksum over that
 * exact string. Finally it replaces the service's additional headers with the API key and checksum
 * before sending. The parse command routes the reply to the parser registered in the constructor,
 * and all four commands map to the same parser.
 */
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using System;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace SeldaLor.Services.LogicService
{
    internal class KochavaService : MService
    {
        /// <summary>
        /// Command keys, each passed as ParseCommand by its matching Track method and mapped to a
        /// parser in the constructor.
        /// </summary>
        private const string TRACKINSTALL = "TRACKINSTALL";
        private const string TRACKOPEN = "TRACKOPEN";
        private const string TRACKLOGIN = "TRACKLOGIN";
        private const string TRACKPAY = "TRACKPAY";

        public KochavaService() : base()
        {
            // All four keys point at ParseKochavaResult, so the key chosen does not change how a
            // reply is read.
            RegisterCommand(TRACKINSTALL, ParseKochavaResult);
            RegisterCommand(TRACKOPEN, ParseKochavaResult);
            RegisterCommand(TRACKLOGIN, ParseKochavaResult);
            RegisterCommand(TRACKPAY, ParseKochavaResult);
        }

        #region zh_CN: 安装、启动、登录和充值事件

        /// <summary>
        /// 安装Install事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <returns>返回Install事件的执行结果。</returns>
        public async Task<ApiResult> TrackInstallEventAsync(MKochava sender)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Method = "POST";
            transport.Sender = sender;
            transport.ParseCommand = TRACKINSTALL;
            transport.Url = "https://control.kochava.com/track/json";

            // The install body is joined by plain concatenation, so its values are inserted
            // verbatim, and it carries no usertime or event_name, unlike the other three events.
            var commonInfo = sender.CommonInfo;
            var json = "{" +
                    "\"action\":\"install\"," +
                    "\"kochava_app_id\":\"" + commonInfo.AppGuid + "\"," +
                    "\"data\":{" +
                        "\"origination_ip\":\"" + commonInfo.Ip + "\"," +
                        "\"device_ua\":\"" + commonInfo.UserAgent + "\"," +
                        "\"app_version\":\"" + commonInfo.AppVersion + "\"," +
                        "\"device_ids\":{" +
                            "\"waid\":\"" + commonInfo.AdvertisingId + "\"" +
                        "}" +
                    "}" +
                "}";
            transport.JsonContent = json;

            // The checksum is taken over the same json string just stored as JsonContent, so any
            // change to the body after this point would leave the Kochava-Auth-Token out of step
            // with what is sent.
            var checksum = transport.KochavaChecksum(commonInfo.ApiKey, commonInfo.SecretKey, json);

            var header = base.AdditionalHeaders;
            // AdditionalHeaders belongs to the base service and persists between calls, so it is
            // cleared first to drop the pair left by an earlier event before this call's key and
            // token are added.
            header.Clear();
            header.Add("Kochava-Api-Key", commonInfo.ApiKey);
            header.Add("Kochava-Auth-Token", checksum);

            // The headers must already be in place here, and the reply is handed to the parser
            // chosen by ParseCommand.
            return await transport.RequestAsync();
        }

        /// <summary>
        /// 启动App。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="serverUtc"></param>
        /// <returns>返回启动App的执行结果。</returns>
        public async Task<ApiResult> TrackOpenEventAsync(MKochava sender, string serverUtc)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Method = "POST";
            transport.Sender = sender;
            transport.ParseCommand = TRACKOPEN;
            transport.Url = "https://control.kochava.com/track/json";

            var commonInfo = sender.CommonInfo;
            // usertime is the client clock in whole seconds since the Unix epoch, written into the
            // body as an unquoted JSON number.
            var clientTime = DateTimeOffset.UtcNow;
            var unixTimestamp = clientTime.ToUnixTimeSeconds();
            // In string.Format a doubled brace emits one literal brace, so "{{" becomes "{" while
            // {0} to {6} are filled from the arguments in order; serverUtc is sent exactly as
            // given, as a quoted string inside event_data.
            var json = string.Format(
                "{{" +
                    "\"data\":{{" +
                        "\"usertime\":{0}," +
                        "\"app_version\":\"{1}\"," +
                        "\"device_ids\":{{" +
                            "\"waid\":\"{2}\"" +
                        "}}," +
                        "\"origination_ip\":\"{3}\"," +
                        "\"device_ua\":\"{4}\"," +
                        "\"event_name\":\"app_open\"," +
                        "\"event_data\":{{" +
                            "\"server_time\":\"{5}\"" +
                        "}}" +
                    "}}," +
                    "\"action\":\"event\"," +
                    "\"kochava_app_id\":\"{6}\"" +
                "}}",
                unixTimestamp, commonInfo.AppVersion, commonInfo.AdvertisingId, commonInfo.Ip, commonInfo.UserAgent, serverUtc, commonInfo.AppGuid);
            transport.JsonContent = json;

            var checksum = transport.KochavaChecksum(commonInfo.ApiKey, commonInfo.SecretKey, json);

            var header = base.AdditionalHeaders;
            header.Clear();
            header.Add("Kochava-Api-Key", commonInfo.ApiKey);
            header.Add("Kochava-Auth-Token", checksum);

            return await transport.RequestAsync();
        }

        /// <summary>
        /// 登录App事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="userId"></param>
        /// <param name="username"></param>
        /// <returns>返回登录App事件的执行结果。</returns>
        public async Task<ApiResult> TrackLoginEventAsync(MKochava sender, string userId, string username)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Method = "POST";
            transport.Sender = sender;
            transport.ParseCommand = TRACKLOGIN;
            transport.Url = "https://control.kochava.com/track/json";

            var commonInfo = sender.CommonInfo;
            var clientTime = DateTimeOffset.UtcNow;
            var unixTimestamp = clientTime.ToUnixTimeSeconds();
            // Same layout as the open event, with user_id and user_name inside event_data;
            // placeholders {5} and {6} take userId and username, escaped as JSON string content,
            // and {7} takes the app GUID.
            var json = string.Format(
                "{{" +
                    "\"data\":{{" +
                        "\"usertime\":{0}," +
                        "\"app_version\":\"{1}\"," +
                        "\"device_ids\":{{" +
                            "\"waid\":\"{2}\"" +
                        "}}," +
                        "\"origination_ip\":\"{3}\"," +
                        "\"device_ua\":\"{4}\"," +
                        "\"event_name\":\"LoginComplete\"," +
                        "\"event_data\":{{" +
                            "\"user_id\":\"{5}\"," +
                            "\"user_name\":\"{6}\"" +
                        "}}" +
                    "}}," +
                    "\"action\":\"event\"," +
                    "\"kochava_app_id\":\"{7}\"" +
                "}}",
                unixTimestamp, commonInfo.AppVersion, commonInfo.AdvertisingId, commonInfo.Ip, commonInfo.UserAgent, JsonText(userId), JsonText(username), commonInfo.AppGuid);
            transport.JsonContent = json;

            var checksum = transport.KochavaChecksum(commonInfo.ApiKey, commonInfo.SecretKey, json);

            var header = base.AdditionalHeaders;
            header.Clear();
            header.Add("Kochava-Api-Key", commonInfo.ApiKey);
            header.Add("Kochava-Auth-Token", checksum);

            return await transport.RequestAsync();
        }

        /// <summary>
        /// The value as it stands inside a JSON string: quotes, backslashes and control characters
        /// escaped, other text kept.
        /// </summary>
        private static string JsonText(string value) =>
            JsonEncodedText.Encode(value ?? string.Empty, JavaScriptEncoder.UnsafeRelaxedJsonEscaping).ToString();

        /// <summary>
        /// 充值App事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="userId"></param>
        /// <param name="price"></param>
        /// <param name="currency"></param>
        /// <param name="orderKey"></param>
        /// <param name="transactionId"></param>
        /// <returns>返回充值App事件的执行结果。</returns>
        public async Task<ApiResult> TrackPayEventAsync(MKochava sender, string userId, string price, string currency, string orderKey, string transactionId)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Method = "POST";
            transport.Sender = sender;
            transport.ParseCommand = TRACKPAY;
            transport.Url = "https://control.kochava.com/track/json";

            var commonInfo = sender.CommonInfo;
            var clientTime = DateTimeOffset.UtcNow;
            var unixTimestamp = clientTime.ToUnixTimeSeconds();
            // Currency sits beside event_name in data rather than in event_data. Price is placed
            // without quotes, so a price of "9.99" yields "price":9.99 and the string must already
            // be a valid JSON number. The placeholders run from {0} to {10}, ending with the app
            // GUID.
            var json = string.Format(
                "{{" +
                    "\"data\":{{" +
                        "\"usertime\":{0}," +
                        "\"app_version\":\"{1}\"," +
                        "\"device_ids\":{{" +
                            "\"waid\":\"{2}\"" +
                        "}}," +
                        "\"origination_ip\":\"{3}\"," +
                        "\"device_ua\":\"{4}\"," +
                        "\"event_name\":\"Purchase\"," +
                        "\"currency\":\"{5}\"," +
                        "\"event_data\":{{" +
                            "\"user_id\":\"{6}\"," +
                            "\"price\":{7}," +
                            "\"orderKey\":\"{8}\"," +
                            "\"transactionId\":\"{9}\"" +
                        "}}" +
                    "}}," +
                    "\"action\":\"event\"," +
                    "\"kochava_app_id\":\"{10}\"" +
                "}}",
                unixTimestamp, commonInfo.AppVersion, commonInfo.AdvertisingId, commonInfo.Ip, commonInfo.UserAgent, currency, JsonText(userId), price, orderKey, transactionId, commonInfo.AppGuid);
            transport.JsonContent = json;

            var checksum = transport.KochavaChecksum(commonInfo.ApiKey, commonInfo.SecretKey, json);

            var header = base.AdditionalHeaders;
            header.Clear();
            header.Add("Kochava-Api-Key", commonInfo.ApiKey);
            header.Add("Kochava-Auth-Token", checksum);

            return await transport.RequestAsync();
        }

        /// <summary>
        /// Ignores both the transport and the response target and returns a new default ApiResult,
        /// so every Track method yields the same result whatever Kochava replies.
        /// </summary>
        private ApiResult ParseKochavaResult(MTransport transport, object target)
        {
            return new ApiResult() { };
        }

        #endregion
    }
}
