using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel.Store;
using Windows.Data.Json;
using Windows.Foundation.Metadata;
using Windows.Services.Store;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// <para xml:lang="zh">CampaignId 帮助类</para>
    /// <para xml:lang="en">CampaignId helper</para>
    /// </summary>
    internal class CampaignHelper
    {
        /// <summary>
        /// <para xml:lang="zh">获取 CampaignId 最多请求次数</para>
        /// <para xml:lang="en">The maximum number of requests to get CampaignId</para>
        /// </summary>
        private const int MaxCidRequestTimes = 5;

        /// <summary>
        /// <para xml:lang="zh">异步获取发行渠道 Id</para>
        /// <para xml:lang="en">Asynchronously obtain the distribution channel Id</para>
        /// </summary>
        /// <returns>
        /// <para xml:lang="zh">获取失败返回空字符串</para>
        /// <para xml:lang="en">Return an empty string if the acquisition fails</para>
        /// </returns>
        public static async Task<string> GetCidAsync()
        {
            for (int t = 0; t < CampaignHelper.MaxCidRequestTimes; t++)
            {
                string cid = await CampaignHelper.GetCid();
                if (!string.IsNullOrEmpty(cid))
                {
                    return cid;
                }
                await Task.Delay(100);
            }
            return string.Empty;
        }

        /// <summary>
        /// <para xml:lang="zh">获取发行渠道 Id</para>
        /// <para xml:lang="en">Gets the distribution channel Id</para>
        /// </summary>
        /// <returns>
        /// <para xml:lang="zh">获取失败返回空字符串</para>
        /// <para xml:lang="en">Return an empty string if the acquisition fails</para>
        /// </returns>
        private static async Task<string> GetCid()
        {
            try
            {
                if (ApiInformation.IsTypePresent("Windows.Services.Store.StoreContext"))
                {
                    var context = StoreContext.GetDefault();
                    var queryResult = await context.GetStoreProductForCurrentAppAsync();
                    var sku = queryResult.Product?.Skus.FirstOrDefault(s => s.IsInUserCollection);
                    if (sku is not null)
                    {
                        return sku.CollectionData.CampaignId;
                    }
                    else
                    {
                        var license = await context.GetAppLicenseAsync();
                        var data = JsonObject.Parse(license.ExtendedJsonData);
                        if (data.ContainsKey("customPolicyField1"))
                        {
                            return data["customPolicyField1"].GetString();
                        }
                        return string.Empty;
                    }
                }
                else
                {
                    return await CurrentApp.GetAppPurchaseCampaignIdAsync();
                }
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
