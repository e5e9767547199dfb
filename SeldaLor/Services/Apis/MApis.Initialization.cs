/*
 * Exposes the SDK's setup steps as awaitable calls. Each one gets InitializationService from
 * MServiceManager and passes itself along with its arguments, so the service receives this
 * instance's Host. Nothing here checks or enforces an order between the calls, such as
 * initialising before refreshing a token.
 */
using System;
using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.LogicService;

namespace SeldaLor.Services.Apis
{
    // ReSharper disable once InconsistentNaming
    internal class MInitialization : AsyncObject
    {
        public MInitialization()
        {
            // Set before any method can run, so all six calls hand the service an instance with
            // this host.
            Host = "api.platform.example";
        }

        /// <summary>
        /// 初始化SDK版本
        /// </summary>
        /// <param name="appKey">平台分配的app key</param>
        /// <returns></returns>
        public async Task<ApiResult> InitializeAsync(string appKey)
        {
            // The service is looked up again on each call rather than cached. The returned
            // ApiResult, or any exception, reaches the caller unchanged, and ConfigureAwait(false)
            // keeps this continuation off the caller's context.
            return await MServiceManager.GetService<InitializationService>().InitializeAsync(this, appKey).ConfigureAwait(false);
        }

        /// <summary>
        /// 初始化应用市场版本
        /// </summary>
        /// <param name="appKey">平台分配的app key</param>
        /// <returns></returns>
        public async Task<ApiResult> InitializeMarketAsync(string appKey)
        {
            return await MServiceManager.GetService<InitializationService>().InitializeMarketAsync(this, appKey).ConfigureAwait(false);
        }

        /// <summary>
        /// 初始化CP设备ID
        /// </summary>
        /// <param name="cid">CP设备ID</param>
        /// <returns></returns>
        public async Task<ApiResult> InitializeCidAsync(string cid)
        {
            return await MServiceManager.GetService<InitializationService>().InitializeCidAsync(this, cid).ConfigureAwait(false);
        }

        /// <summary>
        /// 初始化语言类型
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResult> InitLanguageAsync()
        {
            // Unlike the others, this takes no argument, so no language value is supplied from
            // here.
            return await MServiceManager.GetService<InitializationService>().InitLanguage(this).ConfigureAwait(false);
        }

        /// <summary>
        /// 初始化AppsFlyer
        /// </summary>
        /// <param name="afId">AppsFlyer设备ID</param>
        /// <param name="afSecret">AppsFlyer密钥</param>
        /// <param name="afInfo">AppsFlyer返回数据</param>
        /// <returns></returns>
        public async Task<ApiResult> InitializeAppsFlyerAsync(string afId, string afSecret, AppsFlyerInfo afInfo)
        {
            // The id, secret and AppsFlyerInfo are forwarded exactly as given, with no null or
            // empty check at this level.
            return await MServiceManager.GetService<InitializationService>().InitializeAppsFlyerAsync(this, afId, afSecret, afInfo).ConfigureAwait(false);
        }

        /// <summary>
        /// 更新校验令牌
        /// </summary>
        /// <param name="token">最新的校验令牌值</param>
        /// <returns></returns>
        public async Task<ApiResult> RefreshTokenAsync(string token)
        {
            // The same instance and Host as initialisation go with the new token value.
            return await MServiceManager.GetService<InitializationService>().RefreshTokenAsync(this, token).ConfigureAwait(false);
        }
    }
}
