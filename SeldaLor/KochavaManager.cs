/*
 * Sends attribution events for install, first login, daily app open and each payment through one
 * shared sender. Init must run first: it checks that app setup succeeded and that the config
 * switches tracking on, then builds the common tracking info and the sender and sets the enable
 * flag; until then every Track method returns at once. Install and login markers, and the last
 * open time, are kept in the app's local settings so these events survive restarts. Each Track
 * method is async void, swallows any exception and discards the send result, so callers never see
 * failures.
 */
using SeldaLor.Models;
using SeldaLor.Services.Apis;
using SeldaLor.Utilities;
using System;
using System.Threading.Tasks;
using Windows.Storage;

namespace SeldaLor
{
    internal sealed class KochavaManager
    {
        public static bool IsKochavaEnable { get; set; }

        public static MKochava Sender { get; set; }

        public static TrackingInfo CommonInfo { get; set; }

        /// <summary>
        /// Init
        /// </summary>
        public static void Init()
        {
            if (!ApplicationManager2.SetupCompletedSuccessfully)
                return;
            // A missing config or Open set to false leaves IsKochavaEnable false, so all Track
            // methods stay silent.
            if (ApplicationManager2.AppInfo.Config?.KochavaConfig == null || !ApplicationManager2.AppInfo.Config.KochavaConfig.Open)
                return;
            SetupInfo();
        }


        /// <summary>
        /// Track install event
        /// </summary>
        public async static void TrackInstallEvent()
        {
            if (!IsKochavaEnable)
                return;
            try
            {
                var localSettings = ApplicationData.Current.LocalSettings;
                // The marker is written before the send, so a send that fails is not tried again
                // on a later run.
                if (localSettings.Values.ContainsKey("KochavaInitedCounter")) return;
                localSettings.Values.Add("KochavaInitedCounter", "1");

                _ = (await Sender.TrackInstallEventAsync().ConfigureAwait(false)).ReturnValue;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Track open event
        /// </summary>
        public async static void TrackOpenEvent()
        {
            if (!IsKochavaEnable)
                return;
            try
            {
                // A missing UTC value becomes an empty string, which Parse rejects; the catch
                // swallows that and no open event is sent.
                var openTimeStr = ApplicationManager2.AppInfo?.Client?.Utc ?? string.Empty;
                var curTime = DateTimeOffset.Parse(openTimeStr);
                long openTime = 0;
                var localSettings = ApplicationData.Current.LocalSettings;
                bool doOpenEvent = false;
                if (localSettings.Values.ContainsKey("KochavaOpenTime"))
                {
                    var storedOpenTime = localSettings.Values["KochavaOpenTime"];
                    // A stored value of any other type is neither replaced nor acted on, so no
                    // open event follows.
                    if (storedOpenTime is int || storedOpenTime is long)
                    {
                        openTime = Convert.ToInt64(storedOpenTime);
                        var lastOpenTime = DateTimeOffset.FromUnixTimeSeconds(openTime);
                        // Calendar dates are compared, not 24-hour gaps: a stored time at 23:50
                        // and a current time at 00:10 the next day give Days of 1, so the event is
                        // sent. The same day gives 0, and an earlier current date gives a negative
                        // value; both skip the send and keep the stored time.
                        var dayGap = curTime.Date - lastOpenTime.Date;
                        if (dayGap.Days > 0)
                        {
                            localSettings.Values["KochavaOpenTime"] = curTime.ToUnixTimeSeconds();
                            doOpenEvent = true;
                        }
                    }
                }
                else
                {
                    localSettings.Values.Add("KochavaOpenTime", curTime.ToUnixTimeSeconds());
                    doOpenEvent = true;
                }
                if (doOpenEvent)
                {
                    // The raw client time string is sent, not the parsed value.
                    _ = (await Sender.TrackOpenEventAsync(openTimeStr).ConfigureAwait(false)).ReturnValue;
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Track login event
        /// </summary>
        /// <param name="userId">userId</param>
        /// <param name="username">username</param>
        public async static void TrackLoginEvent(string userId, string username)
        {
            if (!IsKochavaEnable)
                return;
            try
            {
                var localSettings = ApplicationData.Current.LocalSettings;
                if (localSettings.Values.ContainsKey("KochavaLoggedinCounter")) return;
                // Like the install marker, this is set before the send, so only the first login
                // per local settings is ever attempted.
                localSettings.Values.Add("KochavaLoggedinCounter", "1");

                _ = (await Sender.TrackLoginEventAsync(userId, username).ConfigureAwait(false)).ReturnValue;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Track pay event
        /// </summary>
        /// <param name="userId">userId</param>
        /// <param name="price">price</param>
        /// <param name="currency">currency</param>
        /// <param name="orderKey">orderKey</param>
        /// <param name="transactionId">transactionId</param>
        public async static void TrackPayEvent(string userId, string price, string currency, string orderKey, string transactionId)
        {
            if (!IsKochavaEnable)
                return;
            try
            {
                // Payments have no stored marker, so each call sends one event.
                _ = (await Sender.TrackPayEventAsync(userId, price, currency, orderKey, transactionId).ConfigureAwait(false)).ReturnValue;
            }
            catch
            {
            }
        }


        private static void SetupInfo()
        {
            IsKochavaEnable = true;
            var info = ApplicationManager2.AppInfo;
            CommonInfo = new TrackingInfo
            {
                AppGuid = info.Config.KochavaConfig.AppId,
                ApiKey = info.Config.KochavaConfig.ApiKey,
                SecretKey = Uri.UnescapeDataString(info.Config.KochavaConfig.SecretKey),
                Ip = info?.Client?.Ip ?? string.Empty,
                UserAgent = info?.Client?.UserAgent ?? string.Empty,
                AppVersion = DeviceInfo.Info.AppVersion,
                AdvertisingId = DeviceInfo.Info.AdvertisingId
            };
            Sender = new MKochava(CommonInfo);
        }
    }
}
