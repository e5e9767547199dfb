/*
 * Builds the address for a game ad page in a legacy WebView from the app's stored ad address and
 * the given ad code. Init records the task, behavior and view, then ends through Close with an
 * error when setup is incomplete or the code is empty.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace SeldaLor.ViewModels
{
    /// <summary>
    /// Googleゲーム広告ビューモデル
    /// </summary>
    internal class GoogleGameAdViewModel : BaseGoogleAdViewModel
    {
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="webView">WebView</param>
        /// <param name="adCode">広告コード</param>
        /// <param name="tcs">TCS</param>
        /// <param name="options">広告表示オプション</param>
        /// <param name="behavior">処理</param>
        public void Init(
            WebView webView,
            string adCode,
            TaskCompletionSource<ApiResult> tcs,
            AdOptions options,
            Action behavior)
        {
            Tcs = tcs;
            Behavior = behavior;
            WebView = webView;
            if (!ApplicationManager2.SetupCompletedSuccessfully)
            {
                Close(ErrorHandler.MakeErrorResult(100));
                return;
            }
            if (string.IsNullOrEmpty(adCode))
            {
                Close(ErrorHandler.MakeErrorResult(8192));
                return;
            }

            // 広告単位ID取得URLを取得
            Url = string.Concat(ApplicationManager2.AppInfo.GoogleAdUri, WebUtility.UrlEncode(adCode));
        }
    }
}
