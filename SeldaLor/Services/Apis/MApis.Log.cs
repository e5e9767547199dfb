/*
 * Sends event tracking and exception records to LogService, passing itself so the service receives
 * this instance's Host with the app key and payload. The two calls are independent of each other,
 * and each returns the service's ApiResult unchanged.
 */
using System;
using System.Threading.Tasks;
using Windows.Storage.Streams;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.LogicService;

namespace SeldaLor.Services.Apis
{
    // ReSharper disable once InconsistentNaming
    internal class MLog : AsyncObject
    {
        public MLog()
        {
            // Logging goes to a different host from the initialisation and upload classes.
            Host = "www.platform.example";
        }

        /// <summary>
        /// 跟踪事件
        /// </summary>
        /// <param name="appKey">应用key</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="remark">备注</param>
        /// <param name="counter">时间计量</param>
        /// <returns></returns>
        public async Task<ApiResult> TrackEventAsync(string appKey, string eventName, string remark, int counter)
        {
            // counter is forwarded as given, with no range check here.
            return await MServiceManager.GetService<LogService>().TrackEventAsync(this, appKey, eventName, remark, counter).ConfigureAwait(false);
        }

        /// <summary>
        /// 记录异常
        /// </summary>
        /// <param name="appKey">应用key</param>
        /// <param name="message">错误信息</param>
        /// <param name="stacktrace">堆栈信息</param>
        /// <returns></returns>
        public async Task<ApiResult> LogExceptionAsync(string appKey, string message, string stacktrace)
        {
            return await MServiceManager.GetService<LogService>().LogExceptionAsync(this, appKey, message, stacktrace).ConfigureAwait(false);
        }
    }
}
