/*
 * Registers the app with the backend and keeps its app token current, holding app state in the
 * persisted AppInfo record. SetupAsync fills AppInfo with the app key, the cache folder path and
 * the package version, then calls RefreshTokenAsync. RefreshTokenAsync fetches a token into
 * SetupResult and copies it into AppInfo when a refresh is due. The rating helpers delegate to
 * HelperService and record a granted review as a marker file in the cache folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.Foundation;
using Windows.Storage;

namespace SeldaLor
{
    using SeldaLor.Models;
    using SeldaLor.Models.Persistence;
    using SeldaLor.Services.Advertisement;
    using SeldaLor.Services.Core.Common;
    using SeldaLor.Services.Core.NetWork;
    using SeldaLor.Services.Core.Transport;

    public sealed partial class ApplicationManager
    {
        /// <summary>
        /// Reads and writes go straight to the persistence singleton's Data; replacing the record
        /// does not call Save.
        /// </summary>
        public static AppInfo AppInfo { get => AppInfoDataPersistence.Instance.Data; set { AppInfoDataPersistence.Instance.Data = value; } }
        public static string AppKey { get => AppInfo.AppKey; }

        public static string InstallDate { get => AppInfo.InstallDate; set { AppInfo.InstallDate = value; } }

        public static bool SetupCompletedSuccessfully => SetupResult.ResultCode == AsyncProcessResult.CompletedSuccessfully;

        public static event EventHandler<OpenCloseArgs> UnitySetInputEvent;

        /// <summary>
        /// Called by ApplicationManager2.FireUnitySetInputEvent whenever a library window opens or
        /// closes.
        /// </summary>
        internal static void FireUnitySetInputEvent(bool isOpen)
        {
            UnitySetInputEvent?.Invoke(null, new OpenCloseArgs { IsOpen = isOpen });
        }

        public static AsyncProcessResult SetupResult { get; private set; } = AsyncProcessResult.Fail("Not set up");

        public static bool EnableLog { get; private set; }

        /// <summary>
        /// Counter and Cid save to storage on every set, unlike InstallDate, whose setter changes
        /// memory only.
        /// </summary>
        public static int Counter { get => AppInfo.Counter; set { AppInfo.Counter = value; AppInfoDataPersistence.Instance.Save(); } }

        public static string Cid { get => AppInfo.Cid; set { AppInfo.Cid = value; AppInfoDataPersistence.Instance.Save(); } }

        [Windows.Foundation.Metadata.Overload("SetupAsync1")]
        [return: global::System.Runtime.InteropServices.WindowsRuntime.ReturnsAsync]
        public static async Task<AsyncProcessResult> SetupAsync(string appKey)
        {
            return await SetupAsync(appKey, true);
        }

        [Windows.Foundation.Metadata.Overload("SetupAsync2")]
        [return: global::System.Runtime.InteropServices.WindowsRuntime.ReturnsAsync]
        public static async Task<AsyncProcessResult> SetupAsync(string appKey, bool enableLog)
        {
            if (string.IsNullOrEmpty(appKey))
                throw new ArgumentNullException(nameof(appKey));

            EnableLog = enableLog;

            AppInfo.AppKey = appKey;
            // Every request is signed with the key, so the transport needs it before the token
            // request.
            MTransport.AppKey = appKey;
            AppInfo.DefaultLocalStorageFilePath = ApplicationData.Current.LocalCacheFolder.Path;
            // Built as Major.Minor.Build.Revision, for example 1.2.3.0.
            AppInfo.Version = Package.Current.Id.Version.Major + "." + Package.Current.Id.Version.Minor + "." + Package.Current.Id.Version.Build + "." + Package.Current.Id.Version.Revision;

            return await RefreshTokenAsync();
        }


        /// <summary>
        /// Check and refresh the app token asynchronously.
        /// </summary>
        [return: global::System.Runtime.InteropServices.WindowsRuntime.ReturnsAsync]
        public static async Task<AsyncProcessResult> RefreshTokenAsync()
        {
            try
            {
                SetupResult = await HttpHandler.GetTokenAsync();

                // Stores the fetched token always on Xbox, when no token is stored, or when the
                // last update was 30 or more minutes ago. For example, on a PC with a token
                // updated 29 minutes ago, the fetched token is ignored.
                if (RuntimeHelper.IsXboxEnvironment || string.IsNullOrEmpty(AppInfo.AppToken) || (DateTimeOffset.Now - AppInfo.LastAppTokenUpdateTime).TotalMinutes >= 30)
                {
                    if (SetupResult.ResultCode == AsyncProcessResult.CompletedSuccessfully)
                    {
                        AppInfo.AppToken = SetupResult.Description;
                    }

                    // The timestamp advances even when the fetch failed, so off Xbox the next
                    // stored update waits another 30 minutes.
                    AppInfo.LastAppTokenUpdateTime = DateTimeOffset.Now;
                }

                Debug.WriteLine($"SetupResult: {SetupResult.ResultCode} {SetupResult.Description} {SetupResult.StackTrace}");
            }
            catch (Exception ex)
            {
                SetupResult = AsyncProcessResult.Fail(ex.Message);
            }

            // Reports success whenever AppInfo.SetupCompleted is set, whatever this call did.
            // Otherwise it returns SetupResult.
            return AppInfo.SetupCompleted ? AsyncProcessResult.SuccessResult : SetupResult;
        }

        [return: global::System.Runtime.InteropServices.WindowsRuntime.ReturnsAsync]
        public static async Task<AsyncProcessResult> IsRatingReviewedAsync()
        {
            return await HelperService.IsRatingReviewedAsync();
        }

        [return: global::System.Runtime.InteropServices.WindowsRuntime.ReturnsAsync]
        public static async Task<AsyncProcessResult> ShowRatingReviewAsync()
        {
            var result = await HelperService.ShowRatingReviewAsync();
            if (result == null) return null;
            if (result.Success && result.Data != null)
            {
                // The marker file's presence records a granted review; the file is created only
                // when missing.
                string path = Path.Combine(AppInfo.DefaultLocalStorageFilePath, "APP_RATING_REVIEW");

                if (!File.Exists(path))
                    File.Create(path).Dispose();
            }

            return result;
        }
    }
}
