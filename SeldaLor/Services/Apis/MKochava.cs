/*
 * Wraps a TrackingInfo and forwards install, open, login and payment tracking to the
 * KochavaService fetched from MServiceManager on each call. Every method passes this object so the
 * service can read CommonInfo, and returns the service's ApiResult unchanged.
 */
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.LogicService;
using System;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.Core;
using SeldaLor.Models;

namespace SeldaLor.Services.Apis
{
    class MKochava : AsyncObject
    {
        public MKochava(TrackingInfo info)
        {
            this.CommonInfo = info;
        }
        /// <summary>
        /// Settable after construction, so a later call uses whatever info is current at that
        /// moment, not what was passed in.
        /// </summary>
        public TrackingInfo CommonInfo { get; set; }

        public async Task<ApiResult> TrackInstallEventAsync()
        {
            // ConfigureAwait(false) resumes without the caller's synchronization context, so
            // callers on the UI thread must marshal back before touching controls.
            return await MServiceManager.GetService<KochavaService>().TrackInstallEventAsync(this).ConfigureAwait(false);
        }
        public async Task<ApiResult> TrackOpenEventAsync(string serverUtc)
        {
            return await MServiceManager.GetService<KochavaService>().TrackOpenEventAsync(this, serverUtc).ConfigureAwait(false);
        }
        public async Task<ApiResult> TrackLoginEventAsync(string userId, string username)
        {
            return await MServiceManager.GetService<KochavaService>().TrackLoginEventAsync(this, userId, username).ConfigureAwait(false);
        }
        /// <summary>
        /// Price and currency are passed on as raw strings, with no parsing or validation here.
        /// </summary>
        public async Task<ApiResult> TrackPayEventAsync(string userId, string price, string currency, string orderKeyId, string transactionId)
        {
            return await MServiceManager.GetService<KochavaService>().TrackPayEventAsync(this, userId, price, currency, orderKeyId, transactionId).ConfigureAwait(false);
        }
    }
}
