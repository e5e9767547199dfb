/*
 * Bootstraps the SDK and keeps it running, all through static state. The static constructor
 * restores the install date and launch counter from local settings before any other member runs.
 * SetupAsync counts the launch, stores the app key, starts tracking and calls the init API. On
 * success it starts attribution reporting, install-task reporting and a periodic token refresh
 * without awaiting them. Most helpers do nothing until AppInfo carries a non-empty token id, and
 * this class never assigns AppInfo itself. Public async methods wrap Task.Run as WinRT
 * IAsyncOperation and turn any exception into a failed ApiResult (16777215).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using SeldaLor.Models;
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using SeldaLor.Utilities;
using System.Runtime.CompilerServices;
using Windows.ApplicationModel.Core;
using Windows.Foundation;
using Windows.Services.Store;
using Windows.Storage;
using Windows.System.Threading;
using Windows.UI.Core;
using Windows.UI.Xaml;

namespace SeldaLor
{
    public sealed class ApplicationManager2
    {
        /// <summary>
        /// Backing field for Counter. LoadCounter fills it directly so that loading doesn't write
        /// the value straight back through the Counter setter.
        /// </summary>
        private static int _counter;

        /// <summary>
        /// Set by InitMarket only when the campaign lookup returns a non-empty id. InitAppsFlyer
        /// passes it on as referrer only if it starts with "af_tranid".
        /// </summary>
        public static string Cid { get; set; } = string.Empty;

        #region ApplicationManager methods

        /// <summary>
        /// Runs once, before the first access to any member, so InstallDate and the counter are
        /// loaded before SetupAsync increments the counter. WebView2 reads the environment variable
        /// when a control is created, so it must be set before any WebView2 control exists.
        /// </summary>
        static ApplicationManager2()
        {
            SetupInstallDate();
            LoadCounter();

            Environment.SetEnvironmentVariable("WEBVIEW2_DEFAULT_BACKGROUND_COLOR", "FFFFFFFF");
        }

        /// <summary>
        /// On first run this stores the current UTC time with millisecond precision and no offset
        /// suffix. Later runs reuse the stored text.
        /// </summary>
        internal static void SetupInstallDate()
        {
            var localSettings = ApplicationData.Current.LocalSettings;
            if (!localSettings.Values.ContainsKey("InstallDate"))
            {
                InstallDate = DateTimeOffset.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
                localSettings.Values.Add("InstallDate", InstallDate);
            }
            else
            {
                // A stored value that isn't a string leaves InstallDate null, and that null then
                // goes into the AppsFlyer payload.
                var installDate = localSettings.Values["InstallDate"] as string;
                if (installDate != null)
                {
                    InstallDate = installDate;
                }
            }
        }

        /// <summary>
        /// A missing or non-int value leaves the counter at its default of 0.
        /// </summary>
        internal static void LoadCounter()
        {
            var localSettings = ApplicationData.Current.LocalSettings;
            if (localSettings.Values.ContainsKey("Counter"))
            {
                var value = localSettings.Values["Counter"];
                if (value is int counter)
                {
                    _counter = counter;
                }
            }
        }

        /// <summary>
        /// Called by the Counter setter on every assignment, so each change is written to local
        /// settings synchronously.
        /// </summary>
        internal static void SaveCounter()
        {
            var localSettings = ApplicationData.Current.LocalSettings;
            if (localSettings.Values.ContainsKey("Counter"))
            {
                localSettings.Values["Counter"] = Counter;
            }
            else
            {
                localSettings.Values.Add("Counter", Counter);
            }
        }

        /// <summary>
        /// Passes false for enableLog.
        /// </summary>
        public static IAsyncOperation<ApiResult> SetupAsync(string appKey)
        {
            return SetupAsync(appKey, false);
        }

        public static IAsyncOperation<ApiResult> SetupAsync(string appKey, bool enableLog)
        {
            // The handler is attached on the calling thread before Task.Run starts, so
            // Application.Current must already exist. It is attached once, however often setup runs.
            Application.Current.UnhandledException -= Current_UnhandledException;
            Application.Current.UnhandledException += Current_UnhandledException;

            return Task.Run(async () =>
            {
                try
                {
                    // The count goes up on every call, including the timer's re-setup after a
                    // failed refresh. The setter persists it right away.
                    ++Counter;
                    AppKey = appKey;
                    // The transport needs the key before MInitialization makes its first request
                    // below.
                    MTransport.AppKey = appKey;

                    // The session must exist before the first tracked event.
                    TrackEventManager.InitSession();
                    TrackEventManager.TrackEvent("init_req_start");

                    await AccountSession.Init();

                    var api = new MInitialization();
                    var response = await api.InitializeAsync(appKey).ConfigureAwait(false);
                    if (response.ReturnValue)
                    {
                        TrackEventManager.TrackEvent("init_req_end");

                        KochavaManager.Init();
                        KochavaManager.TrackInstallEvent();
                        KochavaManager.TrackOpenEvent();

                        // These three are async void, so each returns at its first await and they
                        // finish in no fixed order. Each checks SetupCompletedSuccessfully itself,
                        // so none of them does anything if the response succeeded but no token id
                        // was stored.
                        InitMarket();
                        CheckInstallTasks();
                        StartRefreshTokenTimer();
                    }
                    else
                    {
                        TrackEventManager.TrackEvent("init_req_fail", response.ErrorCode.ToString());
                    }
                    // The init response is returned whether or not it succeeded. Only an exception
                    // yields the error 16777215.
                    return response;
                }
                catch
                {
                    return ErrorHandler.MakeErrorResult(16777215);
                }
            }).AsAsyncOperation();
        }

        /// <summary>
        /// Marking every unhandled XAML exception as handled stops the app from terminating. The
        /// handler is async void, so the logging finishes after it has already returned.
        /// </summary>
        private static async void Current_UnhandledException(object sender, Windows.UI.Xaml.UnhandledExceptionEventArgs e)
        {
            e.Handled = true;
            await TrackEventManager.LogExceptionAsync(e.Exception);
        }

        public static IAsyncOperation<ApiResult> ShowRatingReviewAsync()
        {
            return Task.Run(async () => 
            {
                // The default result is returned when the user has already reviewed or the store
                // dialog didn't report completion.
                var result = ErrorHandler.MakeErrorResult(16777215);

                try
                {
                    // IsRatingReviewedAsync reports success only when the server says a review
                    // exists, and in that case no dialog is shown.
                    var reviewedResult = await IsRatingReviewedAsync().AsTask();
                    if (reviewedResult.ReturnValue)
                    {
                        return result;
                    }

                    // RunAsync takes a void delegate, so awaiting it only waits until the lambda
                    // reaches its first await. The completion source makes this method wait until
                    // the store request has actually finished.
                    var tcs = new TaskCompletionSource<bool>();

                    await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, async () =>
                    {
                        var isCompleted = false;
                        try
                        {
                            // The store request runs on the main view's dispatcher because it
                            // shows UI.
                            var requestResult = await StoreRequestHelper.SendRequestAsync(
                                StoreContext.GetDefault(),
                                16,
                                string.Empty);
                            // Completion is judged by text matching, not by parsing. The response
                            // must contain both "success" and "status". A response that has only a
                            // status field counts as not completed.
                            if (requestResult.ExtendedError == null &&
                                !string.IsNullOrEmpty(requestResult.Response) &&
                                 requestResult.Response.Contains("success") &&
                                 requestResult.Response.Contains("status"))
                            {
                                isCompleted = true;
                            }
                            // Each path sets the result exactly once, so the await on tcs.Task
                            // below always ends.
                            tcs.SetResult(isCompleted);
                        }
                        catch
                        {
                            tcs.SetResult(false);
                        }
                    });

                    var requestCompleted = await tcs.Task;
                    if (!requestCompleted)
                    {
                        return result;
                    }

                    // If AccountSession.UserInfo is null, this throws, and the outer catch returns
                    // the error 16777215.
                    var auth = new MAuthentication();
                    result = await auth
                        .RatingReviewAsync(AppKey, AccountSession.UserInfo.Id);

                    return result;
                }
                catch
                {
                    return ErrorHandler.MakeErrorResult(16777215);
                }
            }).AsAsyncOperation();
        }

        /// <summary>
        /// Success means the server call succeeded and its Tag, cast to int, is greater than 0. A
        /// Tag that isn't a boxed int throws, and the catch turns that into the error 16777215.
        /// </summary>
        public static IAsyncOperation<ApiResult> IsRatingReviewedAsync()
        {
            return Task.Run(async () => 
            {
                try
                {
                    if (!SetupCompletedSuccessfully)
                    {
                        return ErrorHandler.MakeErrorResult(100);
                    }

                    var auth = new MAuthentication();
                    var result = await auth
                        .IsRatingReviewAsync(AppKey, AccountSession.UserInfo.Id)
                        .ConfigureAwait(false);

                    if (result.ReturnValue)
                    {
                        if ((int)result.Tag > 0)
                        {
                            return result;
                        }
                    }
                    return ErrorHandler.MakeErrorResult(16777215);
                }
                catch
                {
                    return ErrorHandler.MakeErrorResult(16777215);
                }
            }).AsAsyncOperation();
        }

        /// <summary>
        /// Refreshes using the current token id. The periodic timer uses this method to decide
        /// whether a full re-setup is needed.
        /// </summary>
        public static IAsyncOperation<ApiResult> RefreshTokenAsync()
        {
            return Task.Run(async () => 
            {
                try
                {
                    if (!SetupCompletedSuccessfully)
                    {
                        return ErrorHandler.MakeErrorResult(100);
                    }

                    var api = new MInitialization();
                    return await api.RefreshTokenAsync(AppInfo.Token.Id).ConfigureAwait(false);
                }
                catch
                {
                    return ErrorHandler.MakeErrorResult(16777215);
                }
            }).AsAsyncOperation();
        }

        /// <summary>
        /// Runs a chain of steps: market init, then campaign id lookup. With no campaign id it goes
        /// straight to AppsFlyer. Otherwise it stores Cid, registers it, and starts AppsFlyer only
        /// if that registration succeeds. Any failure or exception silently ends the chain.
        /// </summary>
        internal static async void InitMarket()
        {
            try
            {
                if (!SetupCompletedSuccessfully)
                {
                    return;
                }

                var api = new MInitialization();
                bool isCompleted = (await api.InitializeMarketAsync(AppKey).ConfigureAwait(false)).ReturnValue;
                if (!isCompleted)
                {
                    return;
                }

                var cidStr = await CampaignHelper.GetCidAsync().ConfigureAwait(false);
                if (string.IsNullOrEmpty(cidStr))
                {
                    InitAppsFlyer();
                    return;
                }
                Cid = cidStr;

                var result = await api.InitializeCidAsync(cidStr).ConfigureAwait(false);
                if (result.ReturnValue)
                {
                    InitAppsFlyer();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends AppsFlyer data only when the server config exists and Open is true. Client time
        /// and IP come from the server response where present. The time fallback is UTC, as
        /// InstallDate is.
        /// </summary>
        internal static async void InitAppsFlyer()
        {
            try
            {
                if (!SetupCompletedSuccessfully ||
                    AppInfo?.Config?.AppsFlyerConfig == null ||
                    !AppInfo.Config.AppsFlyerConfig.Open)
                {
                    return;
                }

                var appId = AppInfo.Config.AppsFlyerConfig.AppId;
                var devKey = AppInfo.Config.AppsFlyerConfig.DevKey;

                var data = new AppsFlyerInfo
                {
                    Timestamp = AppInfo?.Client?.Utc ?? DateTimeOffset.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture),
                    Ip = AppInfo?.Client?.Ip ?? string.Empty,
                    Lang = DeviceInfo.Info.UiLanguage,
                    Ua = "Universal Client Store",
                    Os = DeviceInfo.Info.OsVersion,
                    Type = DeviceInfo.Info.DeviceManufacturer,
                    Counter = Counter.ToString(),
                    Uid = DeviceInfo.Info.DeviceId,
                    AdvertisingId = DeviceInfo.Info.AdvertisingId,
                    Aie = "true",
                    InstallDate = InstallDate,
                };
                // Example: a Cid beginning with "af_tranid" is sent as referrer. Any other Cid is
                // not.
                if (!string.IsNullOrEmpty(Cid) && Cid.StartsWith("af_tranid"))
                {
                    data.Referrer = Cid;
                }

                var api = new MInitialization();
                await api.InitializeAppsFlyerAsync(appId, devKey, data).ConfigureAwait(false);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Unlike the other helpers, this returns a Task and has no catch, so API exceptions reach
        /// the caller.
        /// </summary>
        internal static async Task InitLanguage()
        {
            if (!SetupCompletedSuccessfully)
            {
                return;
            }

            var thirdLoginList = new List<ThirdLoginItem>();
            var api = new MInitialization();
            var result = await api.InitLanguageAsync().ConfigureAwait(false);
            if (result.ReturnValue)
            {
                if (result.Tag is IList<AuthType> list)
                {
                    foreach (var item in list)
                    {
                        // Only the provider id "Phone" is flagged as the mobile provider.
                        var isMobileProvider = item.Id == "Phone";
                        var thirdLoginItem = new ThirdLoginItem
                        {
                            Id = item.Id,
                            IsMobileProvider = isMobileProvider,
                            Icon = item.Icon,
                            Path = item.Path,
                            IsUsed = item.Used,
                            Width = item.Width,
                            Height = item.Height,
                        };
                        thirdLoginList.Add(thirdLoginItem);
                    }
                }
            }
            // Once past the setup guard, this always replaces the list. A failed call or an
            // unexpected Tag type leaves it as an empty array.
            AppInfo.ThirdLoginList = thirdLoginList.ToArray();
        }

        /// <summary>
        /// Fetches ad tasks and reports the install against them. This is fire-and-forget, and
        /// errors are swallowed.
        /// </summary>
        internal static async void CheckInstallTasks()
        {
            try
            {
                if (!SetupCompletedSuccessfully)
                {
                    return;
                }

                var api = new AdApi();
                var tasksResult = await api.GetTasksAsync().ConfigureAwait(false);
                if (tasksResult.ReturnValue)
                {
                    var taskList = tasksResult.Tag as AdTasks;
                    await api.ReportInstallAsync(taskList).ConfigureAwait(false);
                }
            }
            catch
            {
            }
        }

        #endregion

        #region Timer methods

        /// <summary>
        /// Holds the only timer this class creates, so stopping always targets the latest one.
        /// </summary>
        private static ThreadPoolTimer _refreshTokenTimer;
        private static readonly TimeSpan RefreshPeriod = TimeSpan.FromMinutes(30);

        /// <summary>
        /// Stopping first keeps a single periodic refresh running. Example: a refresh fails at a
        /// 30-minute tick, so the timer is cancelled and SetupAsync reruns. If that setup succeeds,
        /// it starts a new timer. If it fails, refreshing stops until SetupAsync is called again.
        /// </summary>
        internal static void StartRefreshTokenTimer()
        {
            if (!SetupCompletedSuccessfully)
            {
                return;
            }

            StopRefreshTokenTimer();
            _refreshTokenTimer = ThreadPoolTimer.CreatePeriodicTimer(async (timer) =>
            {
                var refreshResult = await RefreshTokenAsync();
                if (refreshResult.ReturnValue)
                {
                    return;
                }

                StopRefreshTokenTimer();
                await SetupAsync(AppKey);
            }, RefreshPeriod);
        }

        /// <summary>
        /// The null check covers a stop before any timer has been created.
        /// </summary>
        internal static void StopRefreshTokenTimer()
        {
            _refreshTokenTimer?.Cancel();
        }

        #endregion

        #region Unity methods
        internal static void FireUnitySetInputEvent(bool isOpen)
        {
            ApplicationManager.FireUnitySetInputEvent(isOpen);

            // Copying the delegate to a local means a handler removed after the null check can't
            // cause a null invocation.
            var handler = UnitySetInputEvent;
            if (handler == null)
            {
                return;
            }
            handler(null, new SetInputEventArgs { IsOpen = isOpen });
        }
        #endregion

        #region Properties & events

        /// <summary>
        /// Setup counts as done only when AppInfo, its Token and a non-empty token id are all
        /// present.
        /// </summary>
        public static bool SetupCompletedSuccessfully =>
            !string.IsNullOrEmpty(AppInfo?.Token?.Id);

        public static AppInitResponse AppInfo { get; set; }
        /// <summary>
        /// Assigned only by SetupAsync.
        /// </summary>
        public static string AppKey { get; private set; }

        public static string InstallDate { get; set; }

        public static int Counter
        {
            get => _counter;
            set
            {
                _counter = value;
                SaveCounter();
            }
        }
        /// <summary>
        /// Reads and writes the UI language kept by DeviceInfo.
        /// </summary>
        internal static string DisplayLanguage
        { 
            get => DeviceInfo.Info.UiLanguage;
            set => DeviceInfo.Info.UiLanguage = value;
        }

        /// <summary>
        /// Raised by FireUnitySetInputEvent with a null sender, since there is no instance.
        /// </summary>
        public static event EventHandler<SetInputEventArgs> UnitySetInputEvent;

        #endregion
    }
}
