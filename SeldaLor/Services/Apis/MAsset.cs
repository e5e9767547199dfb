/*
 * Exposes the platform's store-purchase and owned-item operations as awaitable calls, each of
 * which resolves PaymentService from MServiceManager at call time and forwards its arguments
 * unchanged to the same-named service method. Every call passes this instance as the first
 * argument, so the service receives the object whose Host the constructor set. The class holds no
 * state of its own besides that assignment and hands back the service's ApiResult as is.
 * ConfigureAwait(false) affects only each wrapper's own continuation, which does no further work,
 * so callers that await these methods still resume on their own context, such as the WinUI thread.
 */
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.LogicService;
using System;
using System.Threading.Tasks;

namespace SeldaLor.Services.Apis
{
    /// <summary>
    /// Sealed and internal, so it cannot be extended or used outside this assembly; because every
    /// method only forwards, what a payment call actually does is decided in PaymentService, not
    /// here.
    /// </summary>
    internal sealed class MAsset : AsyncObject
    {
        /// <summary>
        /// Host is inherited rather than declared here, and base() runs before the body, so the
        /// assignment below replaces any Host value the base constructor may have given.
        /// </summary>
        public MAsset() : base()
        {// Initialize the 'Host' Configuration to connect online
            // A bare host name with no scheme or path; every new instance starts with this same
            // value.
            Host = ApiConstSettings.MgHost;
        }
        #region APIs
        /// <summary> Gets the pay channel of Microsoft Store Product by the product id. </summary>
        /// <param name="goodsKey"> GoodsKey of the store product. </param>
        public async Task<ApiResult> GetPayChannelAsync(string goodsKey) => await MServiceManager.GetService<PaymentService>().GetPayChannelAsync(this, goodsKey).ConfigureAwait(false);

        /// <summary> Updates current assets status. </summary>
        public async Task<ApiResult> UpdateAssetsAsync() => await MServiceManager.GetService<PaymentService>().UpdateAssetsAsync(this).ConfigureAwait(false);

        /// <summary> Makes an asset used. </summary>
        /// <param name="assetId"> Id of the asset. </param>
        public async Task<ApiResult> UseAssetAsync(string assetId) => await MServiceManager.GetService<PaymentService>().UseAssetAsync(this, assetId).ConfigureAwait(false);

        /// <summary> Applies a Microsoft Store product order. </summary>
        /// <param name="goodsKey"> <inheritdoc cref="GetPayChannelAsync"/> </param>
        /// <param name="comment"> Comment of the current order. </param>
        /// <param name="callbackId"> Callback Id of the current order. </param>
        public async Task<ApiResult> ApplyMsPayAsync(string goodsKey, string comment, string callbackId) => await MServiceManager.GetService<PaymentService>().ApplyMsPayAsync(this, goodsKey, comment, callbackId).ConfigureAwait(false);

        /// <summary> Fulfills the order. </summary>
        /// <param name="info"> Payment informations. </param>
        public async Task<ApiResult> FulfillMsPayAsync(PayInfo info) => await MServiceManager.GetService<PaymentService>().FulfillMsPayAsync(this, info).ConfigureAwait(false);

        /// <summary> Cancels the Microsoft Store payment. </summary>
        /// <param name="info"> Payment informations. </param>
        /// <param name="status"> Cancelling status. </param>
        public async Task<ApiResult> CancelMsPayAsync(PayInfo info, string status) => await MServiceManager.GetService<PaymentService>().CancelMsPayAsync(this, info, status).ConfigureAwait(false);

        /// <summary> Gets the access token of the payment</summary>
        public async Task<ApiResult> GetMsPayAccessTokenAsync() => await MServiceManager.GetService<PaymentService>().GetMsPayAccessTokenAsync(this).ConfigureAwait(false);

        /// <summary> Verifys the Microsoft Store Payment Status. </summary>
        /// <param name="info"> Payment informations. </param>
        /// <param name="storeIdSecret"> App StoreId</param>
        /// <param name="accessToken"> Access token of the verification.</param>
        public async Task<ApiResult> VerifyMsPayStatusAsync(PayInfo info, string storeIdSecret, string accessToken) => await MServiceManager.GetService<PaymentService>().VerifyMsPayStatusAsync(this, info, storeIdSecret, accessToken).ConfigureAwait(false);

        /// <summary> Verifys the payment before order creation. </summary>
        /// <param name="orderKey"> Key of the order. </param>
        /// <param name="currencyCode"> Code of the currency. </param>
        /// <param name="amount"> Amount of the goods. </param>
        public async Task<ApiResult> VerifyBeforeAsync(string orderKey, string currencyCode, string amount) => await MServiceManager.GetService<PaymentService>().VerifyBeforeAsync(this, orderKey, currencyCode, amount).ConfigureAwait(false);

        #endregion
    }
}
