/*
 * Runs an in-app purchase either through a payment popup window or directly through the Windows
 * Store, and returns the outcome as an ApiResult. Both paths are given the same
 * TaskCompletionSource, and OpenPayChannelAsync waits on it before sending analytics. On the
 * direct path, MsPayAsync works in this order: it applies for an order with the backend and
 * resolves the store product. It optionally verifies before paying, then requests the purchase. It
 * optionally verifies the receipt afterwards, then fulfils with the backend and reports fulfilment
 * to the Store. At the end it refreshes assets. The static AssetsList is shared state:
 * UpdateAssetsAsync compares it before and after a backend refresh to find the new item, then
 * raises AssetsChanged.
 */
namespace SeldaLor
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using System.Xml.Serialization;
    using Windows.ApplicationModel.Store;
    using Windows.Data.Json;
    using Windows.Foundation;
    using Windows.Services.Store;
    using Windows.UI.Popups;

    using Apis = SeldaLor.Services.Apis;
    using Common = SeldaLor.Services.Core.Common;
    using Transport = SeldaLor.Services.Core.Transport;


    #endregion

    /// <summary>
    /// This is the function manager of payment.
    /// </summary>
    public sealed class PaymentManager
    {
        /// <summary>
        /// Static list of owned items shared by all callers. UpdateAssetsAsync copies it with
        /// ToList, so it must be non-null before that runs. FireAssetsChangedEvent raises the event
        /// only when this list has items.
        /// </summary>
        public static IList<Models.AssetItem> AssetsList { get; set; }

        /// <summary>
        /// Open Pay Channel Window
        /// </summary>
        /// <param name="payCommand">PayCommand</param>
        /// <returns>Result.</returns>
        public static IAsyncOperation<Common.ApiResult> OpenPayChannelAsync(Models.PayCommand payCommand)
        {
            // The work runs on the thread pool and is wrapped as an IAsyncOperation so Windows
            // Runtime callers can await it.
            return Task.Run(async () =>
            {
                try
                {
                    var goodsKey = payCommand.GoodsKey;
                    var comment = payCommand.Comment;
                    var callbackId = payCommand.CallbackId;
                    var isMsOnly = payCommand.IsOnlyMsPay;
                    
                    var playerLevel = payCommand.PlayerLevel;
                    // Level gating applies only when the caller did not already force the direct
                    // store path and both levels are nonzero. For example, with an app threshold
                    // of 10, a player at level 5 goes straight to the store and a player at level
                    // 12 sees the popup. A zero on either side leaves the flag as given.
                    if (!isMsOnly && ApplicationManager2.AppInfo.PlayerLevel != 0 && playerLevel != 0)
                    {
                        isMsOnly = playerLevel < ApplicationManager2.AppInfo.PlayerLevel;
                    }

                    // Either MsPayAsync or the popup window, through its Tcs property, completes
                    // this source; the await further down resumes only when one of them sets a
                    // result.
                    var tcs = new TaskCompletionSource<Common.ApiResult>();
                    if (isMsOnly)
                    {
                        // MsPayAsync is started on the UI dispatcher because it shows store
                        // purchase UI and message dialogs.
                        Utilities.DispatcherHelper.SafeInvoke(async () => { await MsPayAsync(goodsKey, comment, callbackId, tcs); });     
                    }
                    else
                    {
                        Utilities.DispatcherHelper.SafeInvoke(() =>
                        {
                            var window = new Controls.Payment.PaymentPopupWindow();
                            // Only the key, comment, callback ID and level are copied into the
                            // window's command; IsOnlyMsPay is not carried over.
                            window.PayObject = new Models.PayCommand { GoodsKey = goodsKey, Comment = comment, CallbackId = callbackId, PlayerLevel = playerLevel };
                            window.Tcs = tcs;
                            window.IsOpen = true;
                        });
                    }

                    var result = await tcs.Task;
                    // Analytics are sent only for a successful result whose Tag is an AssetItem.
                    // On the direct path that Tag is the new asset found by UpdateAssetsAsync. The
                    // price is formatted with the invariant culture and the currency is the fixed
                    // string "USD".
                    if (result.ReturnValue && (result.Tag is Models.AssetItem asset))
                    {
                        var entity = new Models.KochavaPayEvent();
                        entity.Amount = asset.DigitalGoods.Price.ToString(CultureInfo.InvariantCulture);
                        entity.Currency = "USD";
                        entity.OrderKey = asset.Id;

                        TrackKochavaPayEvent(entity);
                    }

                    return result;
                }
                catch
                {
                    return Transport.ErrorHandler.MakeErrorResult(16777215);
                }
            }).AsAsyncOperation();
        }

        /// <summary>
        /// !!DEPRECATED!! Please use OpenPayChannelAsync(PayCommand)!
        /// </summary>
        /// <returns>Result.</returns>
        [Obsolete("This method is obsolete, please replace it with OpenPayChannelAsync(PayCommand)")]
        public static IAsyncOperation<Common.ApiResult> OpenPayChannelAsync(string goodsKey, string comment, string callbackId, bool isMsOnly)
        {
            // PlayerLevel 0 means the level gating never overrides the isMsOnly value passed here.
            return OpenPayChannelAsync(new Models.PayCommand()
            {
                GoodsKey = goodsKey,
                Comment = comment,
                CallbackId = callbackId,
                IsOnlyMsPay = isMsOnly,
                PlayerLevel = 0
            });
        }

        /// <summary>
        /// Reports its outcome by setting tcs rather than by returning a value; each return path
        /// sets a result, either a backend result or an error code from ErrorHandler.
        /// </summary>
        internal static async Task MsPayAsync(string goodsKey, string comment, string callbackId, TaskCompletionSource<Common.ApiResult> tcs)
        {
            // Stays a default result unless the asset refresh at the end succeeds, in which case
            // only its Tag is filled in.
            var result = new Common.ApiResult();
            var api = new Apis.MAsset();
            var info = await api.ApplyMsPayAsync(goodsKey, comment, callbackId);
            // A failed order application is handed to the caller unchanged.
            if (!info.ReturnValue)
            {
                _ = tcs.TrySetResult(info);
                return;
            }

            // The order details must arrive as a PayInfo in Tag; anything else ends the purchase
            // with error 4105.
            var payInfo = info.Tag as Models.PayInfo;
            if (payInfo == null)
            {
                _ = tcs.TrySetResult(Transport.ErrorHandler.MakeErrorResult(4105));
                return;
            }

            // May replace ProductId using the app's store ID; if the mapping cannot be resolved,
            // the ID from the backend stays.
            await ParseRealProductId(payInfo);

            try
            {
                ListingInformation listings = await CurrentApp.LoadListingInformationAsync();
                // When no listing matches, FirstOrDefault on the dictionary yields a default
                // KeyValuePair whose Key is null, which the next check treats as not found.
                var product = listings.ProductListings.FirstOrDefault(pl => pl.Value.ProductId == payInfo.ProductId);
                if (string.IsNullOrEmpty(product.Key))
                {
                    _ = tcs.TrySetResult(Transport.ErrorHandler.MakeErrorResult(372));
                    return;
                }

                // verify before pay
                if (payInfo.IsBeforeVerify && !await TryVerifyBeforePay(payInfo.OrderKey, product))
                {
                    // Pre-payment verification failed: the order is cancelled as "VerifyFailed1",
                    // the user sees the dialog for 9998 and the caller gets 9998.
                    _ = await CancelMsPayAsync(payInfo, "VerifyFailed1");
                    await ShowMsPayFailedDialog(9998);
                    _ = tcs.TrySetResult(Transport.ErrorHandler.MakeErrorResult(9998));
                    return;
                }

                // pay exertion
                PurchaseResults res = await CurrentApp.RequestProductPurchaseAsync(product.Value.ProductId, payInfo.OrderKey, null);
                // NotFulfilled means an earlier consumable purchase was never reported as
                // fulfilled. Every unfulfilled consumable is reported, then the purchase is
                // requested exactly once more, and that second result is used whatever its status.
                if (res.Status == ProductPurchaseStatus.NotFulfilled)
                {
                    IReadOnlyList<UnfulfilledConsumable> list = await CurrentApp.GetUnfulfilledConsumablesAsync();
                    foreach (UnfulfilledConsumable item in list)
                    {
                        // report fulfill
                        _ = await CurrentApp.ReportConsumableFulfillmentAsync(item.ProductId, item.TransactionId);
                    }

                    // pay again
                    res = await CurrentApp.RequestProductPurchaseAsync(product.Value.ProductId, payInfo.OrderKey, null);
                }

                // Records the store transaction ID and the status name (for example "Succeeded");
                // verification below may overwrite both.
                payInfo.TransactionId = res.TransactionId.ToString();
                payInfo.Result = res.Status.ToString();

                // parse data from xml and json
                if ((!string.IsNullOrEmpty(payInfo.AppKeyVerify) && payInfo.AppKeyVerify.Contains(Utilities.DeviceInfo.Info.AppId)) || payInfo.IsAfterVerify)
                {
                    // Reached only when AppKeyVerify contains this app's AppId or the order asks
                    // for post-payment verification.
                    var receipt = ParseReceiptXml(res.ReceiptXml);
                    if (receipt != null)
                    {
                        // Fills the receipt price and its split currency and amount, but only when
                        // the receipt XML parsed and matched the price pattern.
                        payInfo.PurchasePriceXml = receipt.PurchasePrice;
                        payInfo.PurchaseCurrency = receipt.PurchaseCurrency;
                        payInfo.PurchaseAmount = receipt.PurchaseAmount;
                    }

                    // verify after pay
                    var verifyResult = await TryVerifyAfterPay(payInfo);
                    // Post-payment verification failed: the order is cancelled as "VerifyFailed2"
                    // and the caller gets 9999 without a dialog.
                    if (!verifyResult.Result)
                    {
                        _ = await CancelMsPayAsync(payInfo, "VerifyFailed2");
                        _ = tcs.TrySetResult(Transport.ErrorHandler.MakeErrorResult(9999));
                        return;
                    }

                    // Keeps the store's transaction ID unless the collection data supplied its
                    // own.
                    if (!string.IsNullOrEmpty(verifyResult.TransactionId))
                    {
                        payInfo.TransactionId = verifyResult.TransactionId;
                    }

                    if (!string.IsNullOrEmpty(verifyResult.PurchasedCountry))
                    {
                        payInfo.PurchaseCountry = verifyResult.PurchasedCountry;
                    }

                    // Amount and CurrencyCode are taken from the verification result even when its
                    // JSON lacked them.
                    payInfo.Amount = verifyResult.ListPrice;
                    payInfo.CurrencyCode = verifyResult.CurrencyCode;
                    payInfo.Result = "Succeeded";
                }

                // ms-pay fulfill
                var fulfillResult = await api.FulfillMsPayAsync(payInfo);
                // On a backend fulfilment failure, the dialog appears only for codes 494 and 9998,
                // and the Store fulfilment report below is not made.
                if (!fulfillResult.ReturnValue)
                {
                    await ShowMsPayFailedDialog(fulfillResult.ErrorCode);
                    _ = tcs.TrySetResult(fulfillResult);
                    return;
                }

                // report fulfillment
                CurrentApp.ReportProductFulfillment(product.Value.ProductId);
            }
            catch (Exception)
            {
                // Any exception in the listing, purchase, verification or fulfilment steps cancels
                // the order as "NotPurchased" and returns 9999, even if the store charge has
                // already completed.
                _ = await CancelMsPayAsync(payInfo, "NotPurchased");
                _ = tcs.TrySetResult(Transport.ErrorHandler.MakeErrorResult(9999));
                return;
            }

            // Refreshes assets with event type 0; the item that appears after the refresh becomes
            // the result's Tag, which the caller uses for analytics.
            var assetsResult = await UpdateAssetsAsync(0); // need request assets api when pay sucess
            if (assetsResult.ReturnValue)
            {
                var lastAsset = assetsResult.Tag as Models.AssetItem;
                result.Tag = lastAsset;
            }
            
            _ = tcs.TrySetResult(result);
        }

        /// <summary>
        /// Sends the order key, the listing's currency code and its display-formatted price string
        /// to the backend, and returns the backend's ReturnValue.
        /// </summary>
        private static async Task<bool> TryVerifyBeforePay(string orderKey, KeyValuePair<string, ProductListing> product)
        {
            var productPrice = product.Value.FormattedPrice;
            var productCurrencyCode = product.Value.CurrencyCode;

            var verifyResult = await new Apis.MAsset().VerifyBeforeAsync(orderKey, productCurrencyCode, productPrice);
            return verifyResult.ReturnValue;
        }

        private static async Task<Models.PayResult> TryVerifyAfterPay(Models.PayInfo payInfo)
        {
            // Retry budget: 20 polls when the purchase status is "Succeeded", otherwise 3, with a
            // one-second wait after each miss, so a success can take about 20 seconds to confirm
            // or fail.
            const int RetryCount = 20;
            const int RetryInMs = 1000;

            // Reads the user's collection of unmanaged consumables through the
            // Windows.Services.Store API.
            var storeContext = StoreContext.GetDefault();
            var consumableKinds = new List<string> { "UnmanagedConsumable" };
            var loopCount = (payInfo.Result == "Succeeded") ? RetryCount : 3;
            // The do-while makes at least one poll, and the delay also runs after the last
            // unsuccessful poll.
            do
            {
                var productList = (await storeContext.GetUserCollectionAsync(consumableKinds)).Products.Values.ToList();
                for (var i = 0; i < productList.Count; i++)
                {
                    // The first product whose extended JSON matches the order key decides the
                    // result.
                    var payResult = TryParseExtendedJsonData(productList[i].ExtendedJsonData, payInfo.OrderKey);
                    if (payResult != null)
                    {
                        return payResult;
                    }
                }

                --loopCount;
                await Task.Delay(RetryInMs);
            }
            while (loopCount > 0);

            return new Models.PayResult();
        }

        /// <summary>
        /// Searches DisplaySkuAvailabilities for the SKU whose CollectionData devOfferId equals the
        /// order key, which was passed as the offer ID when the purchase was requested. Returns
        /// null for invalid JSON, no match, or any missing field, because the JsonObject getters
        /// throw and the catch swallows it.
        /// </summary>
        private static Models.PayResult TryParseExtendedJsonData(string json, string orderKey)
        {
            if (!JsonObject.TryParse(json, out JsonObject parser))
            {
                return null;
            }

            try
            {
                var displaySkuAvailabilities = parser.GetNamedArray("DisplaySkuAvailabilities");
                if (displaySkuAvailabilities == null)
                {
                    return null;
                }

                var value = new Models.PayResult();
                foreach (var skuValue in displaySkuAvailabilities)
                {
                    var skuObject = skuValue.GetObject();
                    var collectionData = skuObject.GetNamedObject("Sku").GetNamedObject("CollectionData");
                    if (collectionData.GetNamedString("devOfferId") != orderKey)
                    {
                        continue;
                    }

                    var transactionId = collectionData.GetNamedString("transactionId");
                    var purchasedCountry = collectionData.GetNamedString("purchasedCountry");

                    // Only the first availability's order management price is used.
                    var manageData = skuObject.GetNamedArray("Availabilities").GetObjectAt(0).GetNamedObject("OrderManagementData").GetNamedObject("Price");
                    // The number is written with the invariant culture, so 0.99 becomes "0.99" on
                    // every locale.
                    var listPrice = manageData.GetNamedNumber("ListPrice").ToString(CultureInfo.InvariantCulture);
                    var currencyCode = manageData.GetNamedString("CurrencyCode");
                    if (!string.IsNullOrEmpty(transactionId))
                    {
                        value.TransactionId = transactionId;
                    }

                    if (!string.IsNullOrEmpty(purchasedCountry))
                    {
                        value.PurchasedCountry = purchasedCountry;
                    }

                    if (!string.IsNullOrEmpty(listPrice))
                    {
                        value.ListPrice = listPrice;
                    }

                    if (!string.IsNullOrEmpty(currencyCode))
                    {
                        value.CurrencyCode = currencyCode;
                    }

                    value.Result = true;
                    return value;
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Deserializes the receipt XML and splits ProductReceipt.PurchasePrice into currency and
        /// amount. For example, "USD1.99" gives currency "USD" and amount "1.99". A price such as
        /// "$1.99" does not match, and empty input, a failed parse or a missing receipt all return
        /// null.
        /// </summary>
        private static Models.ProductReceipt ParseReceiptXml(string receiptXml)
        {
            if (string.IsNullOrEmpty(receiptXml))
            {
                return null;
            }

            try
            {
                var serializer = new XmlSerializer(typeof(Models.Receipt));
                using (var memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(receiptXml)))
                {
                    var receiptData = serializer?.Deserialize(memoryStream) as Models.Receipt;
                    if (receiptData != null)
                    {
                        if (receiptData.ProductReceipt == null)
                        {
                            return null;
                        }

                        // Group 1 captures three capital letters, group 2 the number with an
                        // optional decimal part, and group 3 that decimal part; only the first
                        // match is used.
                        var regex = "([A-Z]{3})(\\d+(\\.\\d+)?)";
                        var matchList = Regex.Matches(receiptData.ProductReceipt.PurchasePrice, regex);
                        if (matchList.Count <= 0)
                        {
                            return null;
                        }
                        
                        var match = matchList[0];
                        if (match.Groups.Count < 3)
                        {
                            return null;
                        }

                        var currency = match.Groups[1].Value;
                        var amount = match.Groups[2].Value;

                        receiptData.ProductReceipt.PurchaseCurrency = currency;
                        receiptData.ProductReceipt.PurchaseAmount = amount;

                        return receiptData.ProductReceipt;
                    }

                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Only codes 494 and 9998 show a dialog. The message comes from the resource key
        /// "ErrorCode" plus the code, such as "ErrorCode9998", falling back to "ErrorCodeUnknown"
        /// when that string is empty.
        /// </summary>
        private static async Task ShowMsPayFailedDialog(int errorCode)
        {
            if (errorCode == 494 || errorCode == 9998)
            {
                await Utilities.DispatcherHelper.SafeInvokeAsync(async () =>
                {
                    var title = Utilities.ResourceLoaderHelper.GetString("ErrorCodeTitle");
                    var message = Utilities.ResourceLoaderHelper.GetString(string.Format("ErrorCode{0}", errorCode));
                    if (string.IsNullOrEmpty(message))
                    {
                        message = Utilities.ResourceLoaderHelper.GetString("ErrorCodeUnknown");
                    }

                    var dialog = new MessageDialog(message, title);
                    _ = await dialog.ShowAsync();
                });
            }
        }

        /// <summary>
        /// Forwards the goods key to the backend's pay-channel query on the thread pool.
        /// </summary>
        internal static IAsyncOperation<Common.ApiResult> GetPayChannelAsync(string goodsKey)
        {
            return Task.Run(async () =>
            {
                return await new Apis.MAsset().GetPayChannelAsync(goodsKey);
            }).AsAsyncOperation();
        }

        /// <summary>
        /// Returns the backend token as a string, or an empty string when the request fails.
        /// </summary>
        private static async Task<string> GetMsPayAccessTokenAsync()
        {
            var result = await new Apis.MAsset().GetMsPayAccessTokenAsync();
            if (result.ReturnValue)
            {
                return result.Tag.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Passes the access token and this app's AppId to the Store to obtain a customer
        /// collections ID.
        /// </summary>
        private static async Task<string> GetStoreIdSecretAsync(string accessToken)
        {
            return await CurrentApp.GetCustomerCollectionsIdAsync(accessToken, Utilities.DeviceInfo.Info.AppId);
        }

        /// <summary>
        /// GoodsKeyJson is read as a flat JSON object from store IDs to product IDs. If the current
        /// app's store ID is one of its keys, that value becomes ProductId. Any missing piece or
        /// exception leaves ProductId as it was.
        /// </summary>
        private static async Task ParseRealProductId(Models.PayInfo payInfo)
        {
            try
            {
                if (payInfo != null)
                {
                    if (!string.IsNullOrEmpty(payInfo.GoodsKeyJson))
                    {
                        var context = StoreContext.GetDefault();
                        if (context != null)
                        {
                            var result = await context.GetStoreProductForCurrentAppAsync();
                            if (result?.Product != null)
                            {
                                var storeId = result.Product.StoreId;
                                if (!string.IsNullOrEmpty(storeId))
                                {
                                    var settings = new System.Runtime.Serialization.Json.DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true };
                                    if (Utilities.JsonParseHelper.Deserialize(payInfo.GoodsKeyJson, settings, out Dictionary<string, string> info))
                                    {
                                        if (info.TryGetValue(storeId, out var productId))
                                        {
                                            payInfo.ProductId = productId;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Raises the event with a null sender, and only when AssetsList exists and is non-empty.
        /// </summary>
        internal static void FireAssetsChangedEvent(int eventType)
        {
            if ((AssetsList != null) && AssetsList.Any())
            {
                AssetsChanged?.Invoke(null, new AssetsChangedEventArgs2(AssetsList, eventType));
            }
        }

        #region AssetsChanged EventHandler
        public static event EventHandler<AssetsChangedEventArgs2> AssetsChanged;

        internal static IAsyncOperation<Common.ApiResult> UpdateAssetsAsync(int eventType)
        {
            return Task.Run(async () =>
            {
                // Snapshots the list before the backend refresh, so that afterwards the last item
                // not in the snapshot, compared with Contains, is taken as the new asset. The
                // event fires whether or not the refresh succeeded.
                var oldList = AssetsList.ToList();
                var result = await new Apis.MAsset().UpdateAssetsAsync();
                if (result.ReturnValue)
                {
                    var newAsset = AssetsList.Where(t => !oldList.Contains(t)).LastOrDefault();
                    if (newAsset != null)
                    {
                        result.Tag = newAsset;
                    }
                }

                FireAssetsChangedEvent(eventType);
                return result;
            }).AsAsyncOperation();
        }
        #endregion

        #region UseAssetAsync
        /// <summary>
        /// Forwards the asset ID to the backend on the thread pool and returns its result
        /// unchanged.
        /// </summary>
        internal static IAsyncOperation<Common.ApiResult> UseAssetAsync(string assetId)
        {
            return Task.Run(async () =>
            {
                return await new Apis.MAsset().UseAssetAsync(assetId);
            }).AsAsyncOperation();
        }
        #endregion

        #region CancelMsPayAsync
        /// <summary>
        /// The status string records why the order was cancelled, such as "VerifyFailed1",
        /// "VerifyFailed2" or "NotPurchased".
        /// </summary>
        internal static IAsyncOperation<Common.ApiResult> CancelMsPayAsync(Models.PayInfo info, string status)
        {
            return Task.Run(async () =>
            {
                return await new Apis.MAsset().CancelMsPayAsync(info, status);
            }).AsAsyncOperation();
        }
        #endregion

        #region kochava
        /// <summary>
        /// Ignores a null event; otherwise it sends the current user's ID together with the event's
        /// amount, currency, order key and transaction ID.
        /// </summary>
        internal static void TrackKochavaPayEvent(Models.KochavaPayEvent payInfo)
        {
            if (payInfo == null)
            {
                return;
            }

            KochavaManager.TrackPayEvent(AccountSession.UserInfo.Id, payInfo.Amount, payInfo.Currency, payInfo.OrderKey, payInfo.TransactionId);
        }
        #endregion
    }
}
