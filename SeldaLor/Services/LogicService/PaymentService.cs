/*
 * Sends the payment requests for a store client and turns the server's replies into ApiResult
 * values. It covers pay channels, the user's in-game assets, and a Microsoft payment order through
 * apply, pre-verify, access token, status verify, and fulfil or cancel. Each public async method
 * builds an MTransport, fills its parameters, sets ParseCommand to one of the constants below and
 * awaits RequestAsync. The constructor pairs each constant with the parser that reads the raw
 * reply: XML for the store, asset and order calls, JSON for the pay/microsoft paths.
 * UpdateAssetsAsync fills the shared PaymentManager.AssetsList and UseAssetAsync removes from it,
 * so asset removal only takes effect once a list has been loaded.
 */
using SeldaLor.Models;
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using SeldaLor.Utilities;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace SeldaLor.Services.LogicService
{
    /// <summary>
    ///  支付模块服务
    /// </summary>
    class PaymentService:MService
    {
        /// <summary>
        /// Command names used as lookup keys. Each request sets ParseCommand to one of these, and
        /// the constructor registers a parser under the same constant.
        /// </summary>
        private const string PAYCHANNEL = "PAYCHANNEL";
        private const string UPDATEASSETS = "UPDATEASSETS";
        private const string USEASSET = "USEASSET";
        private const string APPLYMSPAY = "APPLYMSPAY";
        /// <summary>
        /// The text differs from the field name, but registration and FulfillMsPayAsync both use
        /// this constant, so they stay matched.
        /// </summary>
        private const string FULFILLMSPAY = "FULFILMSPAY";
        private const string CANCELMSPAY = "CANCELMSPAY";
        private const string GETMSPAYACCESSTOKEN = "GETMSPAYACCESSTOKEN";
        private const string VERIFYMSPAYSTATUS = "VERIFYMSPAYSTATUS";
        private const string VERIFYBEFORE = "VERIFYBEFORE";


        public PaymentService()
        {
            // Each command gets its own parser here; a reply to a command with no registration
            // here would have no parser in this class.
            RegisterCommand(PAYCHANNEL, ParsePayChannel);
            RegisterCommand(UPDATEASSETS, ParseUpdateAssets);
            RegisterCommand(USEASSET, ParseUseAssetResult);
            RegisterCommand(APPLYMSPAY, ParseApplyMsPay);
            // Fulfil and cancel share ParseResult because both post to the order's NotifyUrl and
            // get back the same ResultResponse XML shape.
            RegisterCommand(FULFILLMSPAY, ParseResult);
            RegisterCommand(CANCELMSPAY, ParseResult);
            RegisterCommand(GETMSPAYACCESSTOKEN, ParseGetMsPayAccessToken);
            RegisterCommand(VERIFYMSPAYSTATUS, ParseVerifyMsPayStatus);
            RegisterCommand(VERIFYBEFORE, ParseVerifyBefore);
        }



        /// <summary>
        /// 获取支付渠道
        /// 获取一个除商品道具之外的的支付信息
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResult> GetPayChannelAsync(MAsset sender, string goodsKey)
        {
            // Uses the transport's default base address with a relative Path. Region, UI language
            // and store flag come from the current device info.
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = PAYCHANNEL;
            transport.Path = "store/getGoodsPay";
            transport.Parameters.Add("goodskey", goodsKey);
            transport.Parameters.Add("region", DeviceInfo.Info.Region);
            transport.Parameters.Add("language", DeviceInfo.Info.UiLanguage);
            transport.Parameters.Add("flag", DeviceInfo.Info.StoreIma);
            // In every request in this class that uses TryAddSignParameter, it is added after all
            // other parameters.
            transport.TryAddTokenParameter();
            transport.TryAddDefaultParameters();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }


        private ApiResult ParsePayChannel(MTransport transport, object target)
        {
            var result = new ApiResult();
            // A non-string or empty reply returns a fresh ApiResult with no Tag. Malformed XML
            // makes XmlSerializer.Deserialize throw, and nothing here catches it.
            if (target is string response && !string.IsNullOrEmpty(response))
            {
                XmlSerializer xmlData = new XmlSerializer(typeof(PayChannelResponse));
                using var stream = new MemoryStream(Encoding.UTF8.GetBytes(response));
                // On success the caller reads the PayChannelResponse from Tag; no ErrorCode is
                // set.
                if (xmlData.Deserialize(stream) is PayChannelResponse payment)
                {
                    result.Tag = payment;
                }
            }
            return result;
        }



        /// <summary>
        /// 更新资产
        /// 更新用户的游戏内资产
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResult> UpdateAssetsAsync(MAsset sender)
        {
            // Sends only the token, default and sign parameters; the reply is stored globally
            // rather than returned.
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = UPDATEASSETS;
            transport.Path = "assets";
            transport.TryAddTokenParameter();
            transport.TryAddDefaultParameters();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        private ApiResult ParseUpdateAssets(MTransport transport, object target)
        {
            var result = new ApiResult();
            if (target is string response && !string.IsNullOrEmpty(response))  //ajax后返回的数据
            {
                XmlSerializer xmlData = new XmlSerializer(typeof(UpdateAssetsResponse));
                using var stream = new MemoryStream(Encoding.UTF8.GetBytes(response));
                // If the reply has no Assets element, the existing AssetsList is left unchanged
                // instead of being cleared.
                if (xmlData.Deserialize(stream) is UpdateAssetsResponse assetsInfo && assetsInfo.Assets != null)
                {
                    // Replaces the whole list with a new copy. Items removed earlier by
                    // ParseUseAssetResult are not merged back; the server's list wins.
                    PaymentManager.AssetsList = assetsInfo.Assets.ToList();  //将返回数据存储在全局变量AssetsList中
                }
            }
            return result;
        }



        /// <summary>
        /// 使用资产
        /// 使用用户的游戏内资产
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResult> UseAssetAsync(MAsset sender, string assetId)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = USEASSET;
            transport.Path = "asset/use";
            // The asset id is sent as "assetid", and ParseUseAssetResult reads this same key back
            // from the request to find the asset to remove locally.
            transport.Parameters.Add("assetid", assetId);
            transport.TryAddTokenParameter();
            transport.TryAddDefaultParameters();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        private ApiResult ParseUseAssetResult(MTransport transport, object target)
        {
            var result = new ApiResult();
            if (target is string response && !string.IsNullOrEmpty(response))
            {
                XmlSerializer xmlData = new XmlSerializer(typeof(UseAssetResponse));
                using var stream = new MemoryStream(Encoding.UTF8.GetBytes(response));
                if (xmlData.Deserialize(stream) is UseAssetResponse useAssetsResult)
                {
                    // Matching is case-insensitive: "True" or "TRUE" gives ErrorCode 0, and any
                    // other text, such as "false", gives 3.
                    result.ErrorCode = useAssetsResult.Result.ToLower() == "true" ? 0 : 3;
                    // ReturnValue is read after ErrorCode has been set. The id comes from the
                    // request's own parameters, so the removed entry is the one this call asked to
                    // use, not one named in the reply.
                    if (result.ReturnValue && transport.Parameters.TryGetValue("assetid", out string assetId))
                    {
                        // The null-conditional skips removal when no asset list has been loaded
                        // yet. Only the first entry with a matching Id is removed.
                        var asset = PaymentManager.AssetsList?.FirstOrDefault(t => t.Id == assetId);
                        if (asset != null)
                        {
                            PaymentManager.AssetsList.Remove(asset);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 应用微软支付订单
        /// </summary>
        /// <param name="goodsKey">商品Key</param>
        /// <param name="comment">透传信息</param>
        /// <param name="callbackId">回调Id</param>
        /// <returns></returns>
        public async Task<ApiResult> ApplyMsPayAsync(MAsset sender, string goodsKey, string comment, string callbackId)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = APPLYMSPAY;
            // Overrides the request URL only when the app info carries a Payment section;
            // otherwise the transport's default address is used. No Path is set for this call.
            if (ApplicationManager2.AppInfo?.Payment != null)
            {
                transport.Url = ApplicationManager2.AppInfo.Payment.Url;
            }

            transport.Parameters.Add("comment", comment);
            transport.Parameters.Add("callback", callbackId);
            transport.Parameters.Add("goodskey", goodsKey);
            // Quantity is fixed at one. Payment type "S" and code "microsoft" are sent unchanged
            // on every call.
            transport.Parameters.Add("goodsNum", "1");
            transport.Parameters.Add("paymentType", "S");
            transport.Parameters.Add("paymentCode", "microsoft");
            transport.TryAddTokenParameter();
            transport.TryAddDefaultParameters();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }


        private ApiResult ParseApplyMsPay(MTransport transport, object target)
        {
            var result = new ApiResult();
            if (target is string response && !string.IsNullOrEmpty(response))
            {
                // The reply is read as a PayInfo, the same type FulfillMsPayAsync,
                // CancelMsPayAsync and VerifyMsPayStatusAsync take. Callers get it from Tag.
                XmlSerializer xmlData = new XmlSerializer(typeof(PayInfo));
                using var stream = new MemoryStream(Encoding.UTF8.GetBytes(response));
                if (xmlData.Deserialize(stream) is PayInfo payment)
                {
                    result.Tag = payment;
                }
            }
            return result;
        }

        /// <summary>
        /// 完成微软支付订单
        /// </summary>
        /// <param name="info">微软支付信息</param>
        /// <returns></returns>
        public async Task<ApiResult> FulfillMsPayAsync(MAsset sender, PayInfo info)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = FULFILLMSPAY;
            // Posts to the notify URL carried inside the PayInfo, not to a Path on the default
            // base.
            transport.Url = info.NotifyUrl;

            transport.Parameters.Add("orderkey", info.OrderKey);
            transport.Parameters.Add("transactionid", info.TransactionId);
            transport.Parameters.Add("amount", info.Amount);
            transport.Parameters.Add("description", info.Desc);
            transport.Parameters.Add("currencycode", info.CurrencyCode);
            transport.Parameters.Add("status", info.Result);
            // Version "v3" adds the four purchase fields below, and the same fields are appended
            // to the signed string. CancelMsPayAsync sends "v2" and omits them.
            transport.Parameters.Add("version", "v3");

            transport.Parameters.Add("purchasePriceXml", info.PurchasePriceXml);
            transport.Parameters.Add("purchasecurrency", info.PurchaseCurrency);
            transport.Parameters.Add("purchaseamount", info.PurchaseAmount);
            transport.Parameters.Add("purchasecountry", info.PurchaseCountry);

            // Neither TryAddDefaultParameters nor TryAddSignParameter is called here; the sign is
            // built by hand from the fields below.
            transport.TryAddTokenParameter();
            // The secret key is hashed first and that hash is embedded in the string. The status
            // segment is the literal "Succeeded", not info.Result. Example: Amount "9.99",
            // CurrencyCode "USD", TransactionId "T1", OrderKey "O1", purchase "USD"/"9.99"/"US"
            // gives "microsoft|9.99|USD|T1|Succeeded|<md5 of key>|O1|USD|9.99|US", and its MD5 is
            // sent as "sign".
            var preSignSource = $"microsoft|{info.Amount}|{info.CurrencyCode}|{info.TransactionId}|Succeeded|{SecurityHelper.Md5(info.SecretKey)}|{info.OrderKey}|{info.PurchaseCurrency}|{info.PurchaseAmount}|{info.PurchaseCountry}";
            transport.Parameters.Add("sign", SecurityHelper.Md5(preSignSource));
            return await transport.RequestAsync();
        }

        /// <summary>
        /// 取消微软支付订单
        /// </summary>
        /// <param name="info">微软支付信息</param>
        /// <returns></returns>
        public async Task<ApiResult> CancelMsPayAsync(MAsset sender, PayInfo info, string status)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = CANCELMSPAY;
            transport.Url = info.NotifyUrl;

            transport.Parameters.Add("orderkey", info.OrderKey);
            transport.Parameters.Add("transactionid", info.TransactionId);
            transport.Parameters.Add("amount", info.Amount);
            transport.Parameters.Add("description", info.Desc);
            transport.Parameters.Add("currencycode", info.CurrencyCode);
            // The caller-supplied status is sent as is and is also the status segment of the
            // signed string, unlike the fixed value in FulfillMsPayAsync.
            transport.Parameters.Add("status", status);
            transport.Parameters.Add("version", "v2");
            transport.TryAddTokenParameter();
            // Same layout as the fulfil signature without the three trailing purchase fields. The
            // segment order has to match on both sides for the sign to verify.
            var preSignSource = $"microsoft|{info.Amount}|{info.CurrencyCode}|{info.TransactionId}|{status}|{SecurityHelper.Md5(info.SecretKey)}|{info.OrderKey}";

            transport.Parameters.Add("sign", SecurityHelper.Md5(preSignSource));
            return await transport.RequestAsync();
        }

        private ApiResult ParseResult(MTransport transport, object target)
        {
            var result = new ApiResult();
            if (target is string response && !string.IsNullOrEmpty(response))
            {
                XmlSerializer xmlData = new XmlSerializer(typeof(ResultResponse));
                using var stream = new MemoryStream(Encoding.UTF8.GetBytes(response));
                if (xmlData.Deserialize(stream) is ResultResponse resultData)
                {
                    // "success" in any case gives 0. Otherwise ErrCode is parsed with int.Parse,
                    // which throws on a missing or non-numeric value. ErrorMessage is copied even
                    // on success.
                    result.ErrorCode = resultData.Result.ToLower() == "success" ? 0 : int.Parse(resultData.ErrCode);
                    result.ErrorMessage = resultData.ErrMsg;
                }
            }
            return result;
        }


        /// <summary>
        /// 获取微软支付AccessToken
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        public async Task<ApiResult> GetMsPayAccessTokenAsync(MAsset sender)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = GETMSPAYACCESSTOKEN;
            // If AppInfo or its Token is null, the interpolation inserts an empty string and the
            // path ends with "getaccesstoken/".
            transport.Path = $"pay/microsoft/getaccesstoken/{ApplicationManager2.AppInfo?.Token?.Id}";
            // Only default parameters are added, with no token and no sign, unlike the store and
            // asset calls.
            transport.TryAddDefaultParameters();
            return await transport.RequestAsync();
        }


        private ApiResult ParseGetMsPayAccessToken(MTransport transport, object target)
        {
            var result = new ApiResult();
            if (target is string response && !string.IsNullOrEmpty(response) && JsonParseHelper.Deserialize(response, out JsonResponse info))
            {
                // Code is compared as text, so only exactly "0" succeeds. "00", null or any other
                // value maps to 0xFFFFFF (16777215).
                result.ErrorCode = info.Code == "0" ? 0 : 0XFFFFFF;
                result.ErrorMessage = info.Message;
                if (info.Code == "0")
                {
                    // Tag holds the raw Data object only on success; on failure Tag stays unset.
                    result.Tag = info.Data; //返回数据
                }
            }
            return result;
        }

        /// <summary>
        /// 验证微软支付token
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="info"></param>
        /// <param name="accessToken"></param>
        /// <param name="storeIdSecret"></param>
        /// <returns></returns>
        public async Task<ApiResult> VerifyMsPayStatusAsync(MAsset sender, PayInfo info, string storeIdSecret, string accessToken)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = VERIFYMSPAYSTATUS;
            transport.Path = $"pay/microsoft/verify/{ApplicationManager2.AppInfo?.Token?.Id}";
            // Field names here use snake_case, unlike the store calls. The access token is usually
            // the Tag from GetMsPayAccessTokenAsync.
            transport.Parameters.Add("order_key", info.OrderKey);
            transport.Parameters.Add("transaction_id", info.TransactionId);
            transport.Parameters.Add("ms_store_id_secret", storeIdSecret);
            transport.Parameters.Add("access_token", accessToken);
            transport.TryAddDefaultParameters();
            return await transport.RequestAsync();
        }


        private ApiResult ParseVerifyMsPayStatus(MTransport transport, object target)
        {
            var result = new ApiResult();
            if (target is string response && !string.IsNullOrEmpty(response) && JsonParseHelper.Deserialize(response, out JsonResponse info))
            {
                // Unlike the access-token parser, a numeric code passes through unchanged: "1002"
                // gives 1002, while "abc" or null gives 0xFFFFFF.
                result.ErrorCode = int.TryParse(info.Code, out int code) ? code : 0XFFFFFF;
                result.ErrorMessage = info.Message;
                // Data arrives as an untyped object, so it is turned back into text with ToString
                // and parsed again as VerifyStatusData.
                var data = info.Data?.ToString();
                // Tag is set whenever the status data parses, even when the code above is not 0,
                // so callers should check ErrorCode before trusting Tag.
                if (JsonParseHelper.Deserialize(data, out VerifyStatusData statusData))
                {
                    result.Tag = statusData;
                }
            }
            return result;
        }

        /// <summary>
        /// 验证前置信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="orderKey"></param>
        /// <param name="currencyCode"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        public async Task<ApiResult> VerifyBeforeAsync(MAsset sender, string orderKey, string currencyCode, string amount)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = VERIFYBEFORE;
            // Adds default and sign parameters but no token parameter, unlike the other
            // pay/microsoft calls, which skip signing.
            transport.Path = $"pay/microsoft/verifybefore/{ApplicationManager2.AppInfo?.Token?.Id}";
            transport.Parameters.Add("order_key", orderKey);
            transport.Parameters.Add("currencycode", currencyCode);
            transport.Parameters.Add("amount", amount);
            transport.TryAddDefaultParameters();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        private ApiResult ParseVerifyBefore(MTransport transport, object target)
        {
            var result = new ApiResult();
            if (target is string response && !string.IsNullOrEmpty(response) && JsonParseHelper.Deserialize(response, out JsonResponse info))
            {
                // Only the numeric code and message are kept and Tag is never set; success is read
                // from ErrorCode alone, with 0xFFFFFF for a non-numeric code.
                result.ErrorCode = int.TryParse(info.Code, out int code) ? code : 0XFFFFFF;
                result.ErrorMessage = info.Message;
            }
            return result;
        }
    }
}
