/*
 * Exposes an SDK's entry points as Windows Runtime async operations by wrapping Tasks with
 * AsAsyncOperation. Toast activations are parsed into a PushDataResult. Payloads marked "mg" can
 * fire a click-tracking request, launch a URI and exit the app. Upload and sharing return an error
 * result unless ApplicationManager2 reports successful setup, and sharing hands a
 * TaskCompletionSource to a single static popup. Event tracking needs
 * TrackEventManager.InitSession to run first, because a zero SessionId makes TrackEventAsync
 * return an error result. XAML type lookups go through a provider that is created lazily on first
 * use.
 */
namespace SeldaLor {
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.Version(16777216)]
    public sealed partial class AssetsChangedEventArgs2 : global::SeldaLor.IAssetsChangedEventArgsClass {
        /// <summary>
        /// Null assets is rejected here so that GetAssetsCount and GetAssetElementAt never
        /// enumerate null; eventType is stored without any range check.
        /// </summary>
        internal AssetsChangedEventArgs2(global::System.Collections.Generic.IEnumerable<global::SeldaLor.Models.AssetItem> assets, int eventType) {
            if (assets == null)
            { throw new global::System.ArgumentNullException("assets"); }
            Assets = assets;
            EventType = eventType;
        }
        public int GetAssetsCount() {
            // Enumerable.Count uses a collection's own count when it has one and otherwise walks
            // the whole sequence, so each call may re-enumerate Assets.
            return global::System.Linq.Enumerable.Count<global::SeldaLor.Models.AssetItem>(Assets);
        }
        public global::SeldaLor.Models.AssetItem GetAssetElementAt(int i) {
            // An out-of-range index gives null rather than throwing: with 3 assets, both i = 3 and
            // i = -1 return null. The bounds check counts the sequence, and ElementAt then walks
            // it a second time.
            if (i < 0 || i >= global::System.Linq.Enumerable.Count<global::SeldaLor.Models.AssetItem>(Assets)) {
                return null;
            }
            return global::System.Linq.Enumerable.ElementAt<global::SeldaLor.Models.AssetItem>(Assets, i);
        }
    }
}
namespace SeldaLor {
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ActivatableAttribute(16777216)]
    [global::Windows.Foundation.Metadata.Static(typeof(global::SeldaLor.IPushDataManagerStatic), 16777216)]
    internal sealed class PushDataManager : global::SeldaLor.IPushDataManagerClass {
        /// <summary>
        /// Every early exit returns a fresh PushDataResult with default fields, so callers tell the
        /// outcomes apart by which of PushData, Source and AppAction were set.
        /// </summary>
        public static global::Windows.Foundation.IAsyncOperation<global::SeldaLor.Models.PushDataResult> ParsePushDataAsync([global::System.Runtime.InteropServices.In] global::Windows.ApplicationModel.Activation.IActivatedEventArgs args) {
            return global::System.WindowsRuntimeSystemExtensions.AsAsyncOperation<global::SeldaLor.Models.PushDataResult>(global::System.Threading.Tasks.Task.Run<global::SeldaLor.Models.PushDataResult>(async () => {
                global::SeldaLor.Models.PushDataResult result = new global::SeldaLor.Models.PushDataResult();
                // Non-toast activations, and activation args that are not
                // ToastNotificationActivatedEventArgs, end here without reading any argument.
                if (args.Kind != global::Windows.ApplicationModel.Activation.ActivationKind.ToastNotification)
                { return result; }
                global::Windows.ApplicationModel.Activation.ToastNotificationActivatedEventArgs toastArgs = args as global::Windows.ApplicationModel.Activation.ToastNotificationActivatedEventArgs;
                if (toastArgs == null)
                { return result; }
                global::SeldaLor.Models.PushPayload payload;
                // The toast argument is URL-unescaped before being parsed as JSON; if parsing
                // fails the empty result is returned.
                if (!global::SeldaLor.Utilities.JsonParseHelper.Deserialize<global::SeldaLor.Models.PushPayload>(global::System.Uri.UnescapeDataString(toastArgs.Argument), out payload))
                { return result; }
                // ToLower makes the match case-insensitive, so "MG" takes the SDK path. A null
                // Source yields null, which differs from "mg", so that payload is passed back
                // through PushData.
                if (payload.Source?.ToLower() != "mg"){
                    result.PushData = payload;
                    return result;
                }
                // On the SDK path PushData stays unset; the caller only learns that the push came
                // from this source, plus any AppAction.
                result.Source = true;
                global::SeldaLor.Models.SdkActionInfo sdkAction = payload.SdkAction;
                if (sdkAction != null) {
                    if (!string.IsNullOrEmpty(sdkAction.ClickTrack))
                    {
                        using (global::Windows.Web.Http.HttpClient client = new global::Windows.Web.Http.HttpClient())
                        {
                            // The click-track GET is awaited before the action runs. A malformed
                            // URI, a network error or a non-success status is caught and
                            // discarded, so none of them block the later steps.
                            try { (await global::System.WindowsRuntimeSystemExtensions.AsTask<global::Windows.Web.Http.HttpResponseMessage, global::Windows.Web.Http.HttpProgress>(client.GetAsync(new global::System.Uri(sdkAction.ClickTrack))))?.EnsureSuccessStatusCode(); } catch {}
                        }
                    }
                    if (!string.IsNullOrEmpty(sdkAction.Action))
                    { 
                        // The launch goes through DispatcherHelper.SafeInvokeAsync. Failures,
                        // including an Action string that is not a valid URI, are swallowed.
                        try { await global::SeldaLor.Utilities.DispatcherHelper.SafeInvokeAsync(async () => {
                            await global::System.WindowsRuntimeSystemExtensions.AsTask<bool>(global::Windows.System.Launcher.LaunchUriAsync(new global::System.Uri(sdkAction.Action)));
                        }); } catch {}
                    }
                    // Close == 1 exits the application once the tracking request and the launch
                    // have been awaited; any other value leaves the app running.
                    if (sdkAction.Close == 1)
                        { global::Windows.UI.Xaml.Application.Current.Exit(); }
                }
                // AppAction is copied only on the SDK path, since other payloads returned earlier.
                if (!string.IsNullOrEmpty(payload.AppAction))
                { result.AppAction = payload.AppAction; }
                return result;
            }));
        }
    }
}
namespace SeldaLor {
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ActivatableAttribute(16777216)]
    [global::Windows.Foundation.Metadata.Static(typeof(global::SeldaLor.ISharingManagerStatic), 16777216)]
    internal sealed class SharingManager : global::SeldaLor.ISharingManagerClass {
        /// <summary>
        /// Holds the most recent sharing popup so that a new request can close one that is still
        /// open.
        /// </summary>
        private static global::SeldaLor.Controls.Sharing.SharingPopupWindow _popup;

        public static global::Windows.Foundation.IAsyncOperation<global::SeldaLor.Services.Core.Common.ApiResult> UploadImageAsync([global::System.Runtime.InteropServices.In] global::Windows.Storage.Streams.IRandomAccessStreamWithContentType stream) {
            return global::System.WindowsRuntimeSystemExtensions.AsAsyncOperation<global::SeldaLor.Services.Core.Common.ApiResult>(global::System.Threading.Tasks.Task.Run<global::SeldaLor.Services.Core.Common.ApiResult>(async () => {
                if (!global::SeldaLor.ApplicationManager2.SetupCompletedSuccessfully)
                { return global::SeldaLor.Services.Core.Transport.ErrorHandler.MakeErrorResult(100); }
                // Exceptions from the upload become an error result instead of faulting the
                // operation.
                try { return await new global::SeldaLor.Services.Apis.MUpload().UploadAsync(stream).ConfigureAwait(false); } catch { return global::SeldaLor.Services.Core.Transport.ErrorHandler.MakeErrorResult(16777215); };
            }));
        }
        public static global::Windows.Foundation.IAsyncOperation<global::SeldaLor.Services.Core.Common.ApiResult> OpenSharingChannelAsync([global::System.Runtime.InteropServices.In] global::SeldaLor.Models.SharingCommand2 sharingCommand) {
            // The early exits below complete this source immediately, so their returned operation
            // has already finished.
            global::System.Threading.Tasks.TaskCompletionSource<global::SeldaLor.Services.Core.Common.ApiResult> tcs = new global::System.Threading.Tasks.TaskCompletionSource<global::SeldaLor.Services.Core.Common.ApiResult>();
            if (!global::SeldaLor.ApplicationManager2.SetupCompletedSuccessfully)
            {
                tcs.SetResult(global::SeldaLor.Services.Core.Transport.ErrorHandler.MakeErrorResult(100));
                return global::System.WindowsRuntimeSystemExtensions.AsAsyncOperation<global::SeldaLor.Services.Core.Common.ApiResult>(tcs.Task);
            }
            // Each link from AppInfo down to Share must be non-null and Share.Open must be true;
            // any missing link gives the same error result, 900.
            if (global::SeldaLor.ApplicationManager2.AppInfo == null || global::SeldaLor.ApplicationManager2.AppInfo.Config == null || global::SeldaLor.ApplicationManager2.AppInfo.Config.Share == null || !global::SeldaLor.ApplicationManager2.AppInfo.Config.Share.Open)
            {
                tcs.SetResult(global::SeldaLor.Services.Core.Transport.ErrorHandler.MakeErrorResult(900));
                return global::System.WindowsRuntimeSystemExtensions.AsAsyncOperation<global::SeldaLor.Services.Core.Common.ApiResult>(tcs.Task);
            }
            // The swap runs through the dispatcher: an open previous popup is closed, then a new
            // one is created with this request's command and completion source. The previous
            // popup's completion source is not set here.
            global::SeldaLor.Utilities.DispatcherHelper.SafeInvoke(() => {
                if (_popup != null && _popup.IsOpen)
                    { _popup.IsOpen = false; }
                _popup = new global::SeldaLor.Controls.Sharing.SharingPopupWindow(){ ShareObject = sharingCommand, Tcs = tcs, IsOpen = true };
            });
            // On this path nothing in this method sets tcs, so the operation finishes only when
            // the popup, which holds Tcs, sets a result.
            return global::System.WindowsRuntimeSystemExtensions.AsAsyncOperation<global::SeldaLor.Services.Core.Common.ApiResult>(tcs.Task);
        }
    }
}
namespace SeldaLor {
    internal sealed class TrackEventManager {

        /// <summary>
        /// Unix seconds taken at InitSession; it stays 0 until then, and TrackEventAsync treats 0
        /// as an uninitialized session.
        /// </summary>
        public static long SessionId {
            get; private set;
        }

        /// <summary>
        /// Set once per process by LoadLastVersion and never cleared here, so it tags every event
        /// of the session.
        /// </summary>
        private static bool _isFirstLaunchForCurVersion = false;
        internal static void InitSession() {
            SessionId = global::System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            LoadLastVersion();
        }

        /// <summary>
        /// Compares the stored LastSdkVersion with the running SDK version and records the current
        /// one. Example: stored "1.0", current "1.1" sets the flag and stores "1.1", so the next
        /// session sees a match. A missing key also sets the flag. A stored non-string value fails
        /// the pattern, so the flag stays false and the value is not overwritten.
        /// </summary>
        private static void LoadLastVersion() {
            Windows.Storage.ApplicationDataContainer localSettings = global::Windows.Storage.ApplicationData.Current.LocalSettings;
            if (!localSettings.Values.ContainsKey("LastSdkVersion")
                || (localSettings.Values["LastSdkVersion"] is string lastVersion && lastVersion != global::SeldaLor.Utilities.DeviceInfo.Info.SdkVersion)){
                _isFirstLaunchForCurVersion = true;             
                if (localSettings.Values.ContainsKey("LastSdkVersion"))
                    {localSettings.Values["LastSdkVersion"] = global::SeldaLor.Utilities.DeviceInfo.Info.SdkVersion;}
                else
                    {localSettings.Values.Add("LastSdkVersion", global::SeldaLor.Utilities.DeviceInfo.Info.SdkVersion);}
                 
            }        
        }
        internal static void TrackEvent(string eventName) {
            TrackEvent(eventName, string.Empty);
        }
        internal static void TrackEvent(string eventName, string remark) {
            // The operation is discarded, so results and failures of this call are never observed.
            _ = TrackEventAsync(eventName, remark);
        }
        public static global::Windows.Foundation.IAsyncOperation<global::SeldaLor.Services.Core.Common.ApiResult> TrackEventAsync(string eventName) {
            return TrackEventAsync(eventName, string.Empty);
        }
        public static global::Windows.Foundation.IAsyncOperation<global::SeldaLor.Services.Core.Common.ApiResult> TrackEventAsync(string eventName, string remark) {
            return global::System.WindowsRuntimeSystemExtensions.AsAsyncOperation<global::SeldaLor.Services.Core.Common.ApiResult> (global::System.Threading.Tasks.Task.Run<global::SeldaLor.Services.Core.Common.ApiResult>(async () => {
                // Requires both an AppKey and a session from InitSession.
                if (string.IsNullOrEmpty(global::SeldaLor.ApplicationManager2.AppKey) || SessionId == 0)
                { return global::SeldaLor.Services.Core.Transport.ErrorHandler.MakeErrorResult(16777215); }
                // On the first launch of a version, the remark is prefixed; with version "2.3" and
                // remark "x" it becomes "#2.3#x". An empty remark gives "#2.3#".
                if (_isFirstLaunchForCurVersion)
                    {remark = "#" + global::SeldaLor.Utilities.DeviceInfo.Info.SdkVersion + "#" + remark;}
                return await new global::SeldaLor.Services.Apis.MLog().TrackEventAsync(global::SeldaLor.ApplicationManager2.AppKey ,eventName, remark, global::SeldaLor.ApplicationManager2.Counter).ConfigureAwait(false);
            }));
        }
        internal static global::Windows.Foundation.IAsyncOperation<global::SeldaLor.Services.Core.Common.ApiResult> LogExceptionAsync(global::System.Exception ex) {
            return global::System.WindowsRuntimeSystemExtensions.AsAsyncOperation<global::SeldaLor.Services.Core.Common.ApiResult> (global::System.Threading.Tasks.Task.Run<global::SeldaLor.Services.Core.Common.ApiResult>(async () => {
                if (string.IsNullOrEmpty(global::SeldaLor.ApplicationManager2.AppKey))
                { return global::SeldaLor.Services.Core.Transport.ErrorHandler.MakeErrorResult(16777215); }
                // Only the AppKey is checked, so exceptions can be logged before InitSession; the
                // message and stack trace are sent as separate values.
                return await new global::SeldaLor.Services.Apis.MLog().LogExceptionAsync(global::SeldaLor.ApplicationManager2.AppKey , ex.Message, ex.StackTrace).ConfigureAwait(false);
            }));
        }
    }
}
namespace SeldaLor.SeldaLor_XamlTypeInfo {
    /// <summary>
    /// Answers XAML type lookups by forwarding them to XamlTypeInfoProvider, and supplies no xmlns
    /// definitions.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 0.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ActivatableAttribute(16777216)]
    internal sealed class XamlMetadataProvider :
        global::Windows.UI.Xaml.Markup.IXamlMetadataProvider
    {
        private global::SeldaLor.SeldaLor_XamlTypeInfo.XamlTypeInfoProvider _provider;

        private global::SeldaLor.SeldaLor_XamlTypeInfo.XamlTypeInfoProvider Provider
        {
            get
            {
                // The provider is built on the first lookup and reused by both GetXamlType
                // overloads.
                if (_provider is null)
                {
                    _provider = new global::SeldaLor.SeldaLor_XamlTypeInfo.XamlTypeInfoProvider();
                }
                return _provider;
            }
        }

        public global::Windows.UI.Xaml.Markup.IXamlType GetXamlType(global::System.Type type)
        {
            return Provider.GetXamlTypeByType(type);
        }

        public global::Windows.UI.Xaml.Markup.IXamlType GetXamlType(string fullName)
        {
            return Provider.GetXamlTypeByName(fullName);
        }

        public global::Windows.UI.Xaml.Markup.XmlnsDefinition[] GetXmlnsDefinitions()
        {
            // An empty array means no xmlns definitions are declared.
            return new global::Windows.UI.Xaml.Markup.XmlnsDefinition[0];
        }
    }
}
