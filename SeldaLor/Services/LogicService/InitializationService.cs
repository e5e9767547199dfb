/*
 * Builds and sends the client's start-up requests, then turns their responses into shared state or
 * ApiResult values. Each public method creates an MTransport bound to this service, fills in its
 * path and parameters, and awaits RequestAsync. The ParseCommand it sets names one of the parsers
 * registered in the constructor, and that parser receives the response body as target. The init
 * parser stores app info, user info and assets in static managers. The market, cid and language
 * requests add a token only once ApplicationManager2 reports that setup completed. Platform
 * requests add the default parameters and then the sign last, while the attribution call posts
 * JSON to an absolute URL with its own signature.
 */
using SeldaLor.Models;
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using SeldaLor.Utilities;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using static SeldaLor.Services.Apis.MInitialization;

namespace SeldaLor.Services.LogicService
{
    internal class InitializationService : MService
    {
        #region Constants

        /// <summary>
        /// Each command name equals its identifier through nameof, so INIT holds "INIT". The same
        /// string pairs a request's ParseCommand with the parser registered for it.
        /// </summary>
        private const string INIT = nameof(INIT);
        private const string INITMARKET = nameof(INITMARKET);
        private const string INITCID = nameof(INITCID);
        private const string INITLAN = nameof(INITLAN);
        private const string INITAPPSFLYER = nameof(INITAPPSFLYER);
        private const string REFRESHTOKEN = nameof(REFRESHTOKEN);  

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="InitializationService"/>.
        /// </summary>
        public InitializationService()
        {
            // INITMARKET and INITCID share ParseResult because both responses are read as the same
            // ResultResponse XML shape.
            RegisterCommand(INIT, ParseInitialize);
            RegisterCommand(INITMARKET, ParseResult);
            RegisterCommand(INITCID, ParseResult);
            RegisterCommand(INITLAN, ParseInitLan);
            RegisterCommand(INITAPPSFLYER, ParseInitAppsFlyer);
            RegisterCommand(REFRESHTOKEN, ParseRefreshToken);
        }

        #endregion

        #region Methods

        #region Initialize

        /// <summary>
        /// Initializes asynchronously.
        /// </summary>
        /// <param name="sender">A sender.</param>
        /// <param name="appKey">A application key.</param>
        /// <returns>A request result.</returns>
        public async Task<ApiResult> InitializeAsync(MInitialization sender, string appKey)
        {
            var transport = MTransport.Create(this);
            // Screen info is loaded before the view width, height and scale factor are read below,
            // so the request carries current values.
            await DeviceInfo.InitialScreenInfo();
            transport.Sender = sender;
            transport.ParseCommand = INIT;
            transport.Path = "init";
            transport.Parameters.Add("key", appKey);
            // Invariant culture fixes the decimal point, so a scale factor of 1.5 is sent as "1.5"
            // even where the user's culture writes "1,5".
            transport.Parameters.Add("viewwidth", DeviceInfo.Info.ViewWidth.ToString(CultureInfo.InvariantCulture));
            transport.Parameters.Add("viewheight", DeviceInfo.Info.ViewHeight.ToString(CultureInfo.InvariantCulture));
            transport.Parameters.Add("scalefactor", DeviceInfo.Info.ScaleFactor.ToString(CultureInfo.InvariantCulture));
            transport.Parameters.Add("deviceid", DeviceInfo.Info.DeviceId);
            transport.Parameters.Add("sdkversion", DeviceInfo.Info.SdkVersion);
            transport.Parameters.Add("osname", DeviceInfo.Info.OsName);
            transport.Parameters.Add("osversion", DeviceInfo.Info.OsVersion);
            transport.Parameters.Add("appversion", DeviceInfo.Info.AppVersion);
            transport.Parameters.Add("appurl", DeviceInfo.Info.AppUrl);
            transport.Parameters.Add("appplatformversion", DeviceInfo.Info.AppPlatformVersion);
            transport.Parameters.Add("devicename", DeviceInfo.Info.DeviceName);
            transport.Parameters.Add("devicefirmwareversion", DeviceInfo.Info.DeviceFirmwareVersion);
            transport.Parameters.Add("devicehardwareversion", DeviceInfo.Info.DeviceHardwareVersion);
            transport.Parameters.Add("devicemanufacturer", DeviceInfo.Info.DeviceManufacturer);
            // The family name comes from the Windows Runtime package identity, so this line needs
            // the app to run as a packaged app.
            transport.Parameters.Add("appuid", global::Windows.ApplicationModel.Package.Current.Id.FamilyName);
            transport.Parameters.Add("tickcount", DeviceInfo.Info.TickCount.ToString());

            transport.Parameters.Add("devicetag", string.Empty);
            transport.Parameters.Add("devicesign", string.Empty);
            transport.Parameters.Add("isdebug", DeviceInfo.Info.IsDebug.ToString());
            transport.Parameters.Add("region", DeviceInfo.Info.Region);
            transport.Parameters.Add("language", DeviceInfo.Info.UiLanguage);
            // The user id is read from the cached account data, not from the session user that
            // ParseInitialize may replace.
            transport.Parameters.Add("userid", AccountSession.CacheUserData.User);
            transport.Parameters.Add("sdkflag", DeviceInfo.Info.Sdkflag);

            // Defaults and then the sign are added after all request-specific parameters, so
            // version and timestamp are already present when Sign runs.
            transport.TryAddDefaultParameters();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        /// <summary>
        /// Deserializes the init response as XML into AppInitResponse and publishes it to the
        /// static managers. The returned ApiResult is a fresh instance whose error fields are never
        /// set here, so it says nothing about the response content.
        /// </summary>
        private ApiResult ParseInitialize(MTransport transport, object target)
        {
            var result = new ApiResult();
            var data = target as string;

            if (!string.IsNullOrEmpty(data))
            {
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(AppInitResponse));
                using var stream = new MemoryStream(Encoding.UTF8.GetBytes(data));
                // Malformed XML makes XmlSerializer.Deserialize throw InvalidOperationException,
                // and this method does not catch it.
                if (serializer.Deserialize(stream) is AppInitResponse appInfo)
                {
                    ApplicationManager2.AppInfo = appInfo;
                    // The session user is replaced only when the response carries a non-empty user
                    // id. A response without one keeps whatever user is already stored.
                    if (!string.IsNullOrEmpty(appInfo.UserInfo?.Id))
                    {
                        AccountSession.UserInfo = appInfo.UserInfo;
                    }
                    if (appInfo.Assets != null)
                    {
                        // ToList copies the assets into a new list before listeners are notified
                        // through the changed event.
                        PaymentManager.AssetsList = appInfo.Assets.ToList();
                        PaymentManager.FireAssetsChangedEvent(1);
                    }
                }
            }
            return result;
        }
        #endregion

        #region InitializeMarket

        /// <summary>
        /// Initializes the market asynchronously.
        /// </summary>
        /// <param name="sender">A sender.</param>
        /// <param name="appKey">A application key.</param>
        /// <returns>A request result.</returns>
        public async Task<ApiResult> InitializeMarketAsync(MInitialization sender, string appKey)
        {
            var transport = MTransport.Create(this);
            // The push channel URI is awaited before the transport is filled so that it can be
            // sent as pushuri.
            var pushUri = await PushNotificationHelper.GetPushUriAsync();
            transport.Sender = sender;
            transport.ParseCommand = INITMARKET;
            transport.Path = "initmarketing";
            transport.Parameters.Add("appkey", appKey);
            transport.Parameters.Add("deviceid", DeviceInfo.Info.DeviceId);
            transport.Parameters.Add("advertisingid", DeviceInfo.Info.AdvertisingId);
            transport.Parameters.Add("sdkflag", DeviceInfo.Info.Sdkflag);       
            transport.Parameters.Add("packagename", DeviceInfo.Info.PackageName);
            transport.Parameters.Add("ashwid", DeviceInfo.Info.Ashwid);
            transport.Parameters.Add("msappid", DeviceInfo.Info.AppId);
            transport.Parameters.Add("packageversion", DeviceInfo.Info.Packageversion);
            transport.Parameters.Add("pushuri", pushUri);
            // The token is added only when setup has completed and a token id exists; otherwise
            // the request goes out without it.
            transport.TryAddTokenParameter();
            transport.TryAddDefaultParameters();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        /// <summary>
        /// Initializes the cid asynchronously.
        /// </summary>
        /// <param name="sender">A sender.</param>
        /// <param name="cid">A cid.</param>
        /// <returns>A request result.</returns>
        public async Task<ApiResult> InitializeCidAsync(MInitialization sender, string cid)
        {
            var transport = MTransport.Create(this);
            transport.Sender = sender;
            transport.ParseCommand = INITCID;
            transport.Path = "initcid";
            transport.Parameters.Add("cid", cid);
            transport.TryAddTokenParameter();
            transport.TryAddDefaultParameters();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        /// <summary>
        /// Parses the XML result shape shared by the market and cid requests. An empty or null body
        /// yields the default ApiResult.
        /// </summary>
        private ApiResult ParseResult(MTransport transport, object target)
        {
            var result = new ApiResult();

            var data = target as string;
            if (!string.IsNullOrEmpty(data))
            {
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(ResultResponse));
                using var stream = new MemoryStream(Encoding.UTF8.GetBytes(data));
                if (serializer.Deserialize(stream) is ResultResponse resultResponse)
                {
                    // A Result of "Success" in any letter case gives 0. Otherwise ErrCode is
                    // parsed, so Result "fail" with ErrCode "102" gives 102, and a non-numeric
                    // ErrCode makes int.Parse throw FormatException.
                    result.ErrorCode = resultResponse.Result.ToLower() == "success" ? 0 : int.Parse(resultResponse.ErrCode);
                    result.ErrorMessage = resultResponse.ErrMsg;
                }
            }
            return result;
        }
        #endregion

        #region InitLanguage
        /// <summary>
        /// 初始化语言环境
        /// </summary>
        /// <param name="sender">A sender.</param>
        /// <returns>A request result.</returns>
        public async Task<ApiResult> InitLanguage(MInitialization sender)
        {
            var transport = MTransport.Create(this);
            transport.Sender = sender;
            transport.ParseCommand = INITLAN;
            transport.Path = "initlanguage_1_1";
            transport.Parameters.Add("language", DeviceInfo.Info.UiLanguage);
            transport.TryAddTokenParameter();
            transport.TryAddDefaultParameters();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        private ApiResult ParseInitLan(MTransport transport, object target)
        {
            var result = new ApiResult();

            var data = target as string;
            // The body must be non-empty JSON that deserializes into LanguageResponse with Code
            // "0". Only then is the language data placed in Tag; otherwise Tag and the error
            // fields stay unset.
            if (!string.IsNullOrEmpty(data) && target is string jsonStr && JsonParseHelper.Deserialize(jsonStr, out LanguageResponse model) && model.Code == "0")
            {
                result.Tag = model.Data;
            }
            return result;
        }

        #endregion

        #region InitializeAppsFlyer

        /// <summary>
        /// Initializes asynchronously.
        /// </summary>
        /// <param name="sender">A sender.</param>
        /// <returns>A request result.</returns>
        public async Task<ApiResult> InitializeAppsFlyerAsync(MInitialization sender, string afId, string afSecret, AppsFlyerInfo afInfo)
        {
            var transport = MTransport.Create(this);
            // This request posts to an absolute URL built from afId instead of a path. It adds
            // neither the default parameters nor the platform sign.
            transport.Method = "POST";
            transport.Sender = sender;
            transport.ParseCommand = INITAPPSFLYER;
            transport.Url = $"https://s2s.appsflyer.com/v2.0/{afId}";
            // The signed text joins timestamp, IP and language without separators, so "T", "I" and
            // "L" give "TIL". AfSign then combines that text with afSecret.
            var toSignStr = $"{afInfo.Timestamp}{afInfo.Ip}{afInfo.Lang}";
            var afSign = transport.AfSign(afSecret, toSignStr);
            transport.Parameters.Add("af_sig", afSign);
            // If serialization fails, JsonContent stays unset and the request is sent without a
            // JSON body.
            if (JsonParseHelper.Serialize(afInfo, out var jsonStr))
            {
                transport.JsonContent = jsonStr;
            }
            return await transport.RequestAsync();
        }

        /// <summary>
        /// The response is ignored, and a default ApiResult is returned whatever the body holds.
        /// </summary>
        private ApiResult ParseInitAppsFlyer(MTransport transport, object target)
        {
            return new ApiResult();
        }

        #endregion

        #region GetToken
        /// <summary>
        /// Refresh Token.
        /// </summary>
        /// <param name="sender">A sender.</param>
        /// <returns>A request result.</returns>
        public async Task<ApiResult> RefreshTokenAsync(MInitialization sender, string token)
        {
            var transport = MTransport.Create(this);
            transport.Sender = sender;
            transport.ParseCommand = REFRESHTOKEN;
            // The token travels in the path rather than as a token parameter, so
            // TryAddTokenParameter is not called here.
            transport.Path = $"refresh/{token}";
            transport.TryAddDefaultParameters();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        private ApiResult ParseRefreshToken(MTransport transport, object target)
        {
            var result = new ApiResult();

            if (target is string jsonStr && !string.IsNullOrEmpty(jsonStr) && JsonParseHelper.Deserialize(jsonStr, out JsonResponse model))
            {
                // Code "0" maps to 0 and any other code to 0xffffff (16777215), so the caller sees
                // either success or one generic failure value. The message is passed through
                // unchanged.
                result.ErrorCode = model.Code == "0" ? 0 : 0xffffff;
                result.ErrorMessage = model.Message;
            }
            return result;
        }
        #endregion

        #endregion

    }
}
