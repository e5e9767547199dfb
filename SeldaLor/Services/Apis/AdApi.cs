/*
 * Forwards ad fetches and ad reports to AdService, passing this object as the first argument. It
 * also reports which promoted apps are installed. ReportInstallAsync walks the task list and calls
 * DetectInstall on each task's PfnName. It joins the keys of detected apps into one
 * colon-separated string and makes a single report call. DetectInstall infers an install from
 * whether a folder named by the pfn, next to this app's own package folder, can be listed.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.LogicService;
using Windows.Storage;

namespace SeldaLor.Services.Apis
{
    /// <summary>
    /// Each public method awaits the AdService instance from MServiceManager and returns its
    /// ApiResult unchanged.
    /// </summary>
    class AdApi : AsyncObject
    {
        public AdApi()
        {
            Host = "api.adserver.example";
        }

        public async Task<ApiResult> GetAdAsync(string adUnitId,bool isPicture)
        {
            return await MServiceManager.GetService<AdService>().GetAdAsync(this, adUnitId,isPicture);
        }

        public async Task<ApiResult> ReportShowAdAsync(string advertplaceKey,string adId,string adResourceId)
        {
            return await MServiceManager.GetService<AdService>().ReportShowAdAsync(this, advertplaceKey, adId, adResourceId);
        }

        public async Task<ApiResult> ReportClickAdAsync(string advertplaceKey, string adId, string pfn, string adResourceId, string exitAdUrl)
        {
            return await MServiceManager.GetService<AdService>().ReportClickAdAsync(this, advertplaceKey, adId, pfn, adResourceId, exitAdUrl);
        }

        public async Task<ApiResult> ReportBackScreenAdAsync(string advertplaceKey, string adId, string pfn, string adResourceId, string exitAdUrl)
        {
            return await MServiceManager.GetService<AdService>().ReportBackScreenAdAsync(this, advertplaceKey, adId, pfn, adResourceId, exitAdUrl);
        }

        public async Task<ApiResult> GetTasksAsync()
        {
            return await MServiceManager.GetService<AdService>().GetTasksAsync(this);
        }
        public async Task<ApiResult> ReportInstallAsync(Models.AdTasks adTasks)
        {
            // A null argument or null Tasks returns an empty ApiResult, and no service call is
            // made.
            if(adTasks is null || adTasks.Tasks is null)
            {
                return new ApiResult();
            }
            StringBuilder appKeys = new StringBuilder();
            foreach(var task in adTasks.Tasks)
            {
                if (DetectInstall(task.PfnName))
                {
                    // The colon goes only between entries, so detected tasks with keys a and b
                    // give "a:b", with no leading or trailing colon.
                    if(appKeys.Length > 0)
                    {
                        appKeys.Append(":");
                    }
                    appKeys.Append(task.AppKey);
                }
            }
            string appKeysText = appKeys.ToString();
            // If no task was detected, nothing is reported and an empty ApiResult is returned.
            if(string.IsNullOrEmpty(appKeysText))
            {
                return new ApiResult();
            }
            return await MServiceManager.GetService<AdService>().ReportInstallAsync(this, appKeysText);
        }
        /// <summary>
        /// 检测是否有安装
        /// </summary>
        internal bool DetectInstall(string pfn)
        {
            try
            {
                if (string.IsNullOrEmpty(pfn))
                {
                    return false;
                }
                // Two path segments are cut from the local folder path. For
                // C:\X\Packages\Own\LocalState, tempParent is C:\X\Packages\Own and basePath is
                // C:\X\Packages\, so the probe targets C:\X\Packages\ followed by the pfn.
                string path = ApplicationData.Current.LocalFolder.Path;
                string tempParent = path.Substring(0, path.LastIndexOf("\\", StringComparison.Ordinal));
                string basePath = tempParent.Substring(0, tempParent.LastIndexOf("\\", StringComparison.Ordinal) + 1);
                // Only success or failure matters here; the returned folder list is discarded.
                Directory.GetDirectories(basePath + pfn);
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                // Access denied means the folder exists but belongs to another app, so it counts
                // as installed.
                return true;
            }
            catch
            {
                // Any other exception, such as a missing folder or an invalid path, counts as not
                // installed.
                return false;
            }
        }
    }
}
