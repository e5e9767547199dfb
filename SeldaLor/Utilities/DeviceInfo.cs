/*
 * Gathers, once in the private constructor behind the Info singleton, the values that identify the
 * device, OS, package and store. Each Windows Runtime value is read through Read, so a missing
 * runtime, an exception or a null gives a stated fallback. InitialScreenInfo fills in the screen
 * size and scale later. Everything is fixed after construction except UiLanguage and the screen
 * values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using SeldaLor.Models;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// The device, package and screen values sent with the platform's requests. Values the
    /// Windows runtime gives are read once; outside a packaged app they fall back to what .NET
    /// knows, or stay empty.
    /// </summary>
    internal sealed class DeviceInfo
    {
        public static DeviceInfo Info { get; } = new DeviceInfo();

        private DeviceInfo()
        {
            // The publisher-scoped system id's bytes, encoded in Base64; when they can't be read,
            // the machine name is used instead.
            DeviceId = Read(() => Windows.System.Profile.SystemIdentification.GetSystemIdForPublisher().Id is var id && id != null ? Convert.ToBase64String(System.Runtime.InteropServices.WindowsRuntime.WindowsRuntimeBufferExtensions.ToArray(id)) : null, Environment.MachineName);
            DeviceName = Environment.MachineName;
            // Created once and shared by the three reads below; if it fails, the null makes each
            // of them an empty string.
            var deviceInformation = Read(() => new Windows.Security.ExchangeActiveSyncProvisioning.EasClientDeviceInformation(), null);
            DeviceManufacturer = Read(() => deviceInformation?.SystemManufacturer, string.Empty);
            DeviceFirmwareVersion = Read(() => deviceInformation?.SystemFirmwareVersion, string.Empty);
            DeviceHardwareVersion = Read(() => deviceInformation?.SystemHardwareVersion, string.Empty);
            // Comes from .NET's Environment.OSVersion, so it is filled in even outside a package.
            OsVersion = Environment.OSVersion.Version.ToString();
            AdvertisingId = Read(() => Windows.System.UserProfile.AdvertisingManager.AdvertisingId, string.Empty);
            PackageName = Read(() => Windows.ApplicationModel.Package.Current.Id.Name, string.Empty);
            AppId = Read(() => Windows.ApplicationModel.Store.CurrentApp.AppId.ToString(), string.Empty);
            var version = Read(() => Windows.ApplicationModel.Package.Current.Id.Version, default(Windows.ApplicationModel.PackageVersion));
            AppVersion = Packageversion = $"{version.Major}.{version.Minor}.{version.Build}.{version.Revision}";
            AppUrl = Read(() => Windows.ApplicationModel.Store.CurrentApp.LinkUri?.ToString(), string.Empty);
            // Region and UiLanguage come from the current culture settings, not from the Windows
            // Runtime.
            Region = RegionInfo.CurrentRegion.TwoLetterISORegionName;
            UiLanguage = CultureInfo.CurrentUICulture.Name;
            // The local folder path with the package family name replaced by a {0} placeholder,
            // such as ...\Packages\{0}\LocalState; outside a package the read throws and the value
            // is empty.
            Win10Local = Read(() => Windows.Storage.ApplicationData.Current.LocalFolder.Path.Replace(PackageFamilyName(), "{0}"), string.Empty);
        }

        private static string PackageFamilyName()
        {
            return Windows.ApplicationModel.Package.Current.Id.FamilyName;
        }

        /// <summary>
        /// A Windows Runtime value, or the fallback where it can't be read or no Windows Runtime is
        /// present.
        /// </summary>
        internal static T Read<T>(Func<T> read, T fallback)
        {
            if (!OperatingSystem.IsWindows())
            {
                return fallback;
            }

            try
            {
                // A null result also counts as unreadable, so the fallback replaces it.
                return read() ?? fallback;
            }
            catch
            {
                return fallback;
            }
        }

        /// <summary>
        /// Reads the window's size and scale; without a window the last values stay.
        /// </summary>
        public static Task InitialScreenInfo()
        {
            if (!OperatingSystem.IsWindows())
            {
                return Task.CompletedTask;
            }

            try
            {
                // Any exception here, for example when there is no current window, is swallowed,
                // and the earlier width, height and scale stay.
                var bounds = Windows.UI.Xaml.Window.Current.Bounds;
                Info.ViewWidth = bounds.Width;
                Info.ViewHeight = bounds.Height;
                // RawPixelsPerViewPixel is 1.5 at 150% scaling, for example; ScaleFactor stays 1
                // until it is first read.
                Info.ScaleFactor = Windows.Graphics.Display.DisplayInformation.GetForCurrentView().RawPixelsPerViewPixel;
            }
            catch
            {
            }

            return Task.CompletedTask;
        }

        public string DeviceId { get; }

        public string DeviceName { get; }

        public string DeviceManufacturer { get; }

        public string DeviceFirmwareVersion { get; }

        public string DeviceHardwareVersion { get; }

        public string AdvertisingId { get; }

        public string SdkVersion => "1.0.0";

        public string Sdkflag => "uwp";

        public string OsName => "Windows";

        public string OsVersion { get; }

        public string AppVersion { get; }

        public string AppUrl { get; }

        public string AppPlatformVersion => OsVersion;

        public string AppId { get; }

        public string PackageName { get; }

        public string Packageversion { get; }

        /// <summary>
        /// Ashwid and StoreIma repeat DeviceId and AppId under other names.
        /// </summary>
        public string Ashwid => DeviceId;

        public string StoreIma => AppId;

        public string Region { get; }

        public string UiLanguage { get; set; }

        public string Win10Local { get; }

        /// <summary>
        /// Milliseconds since the system started, read afresh on each get.
        /// </summary>
        public long TickCount => Environment.TickCount64;

        /// <summary>
        /// True only while a debugger is attached, whatever the build configuration.
        /// </summary>
        public bool IsDebug => System.Diagnostics.Debugger.IsAttached;

        public double ViewWidth { get; private set; }

        public double ViewHeight { get; private set; }

        public double ScaleFactor { get; private set; } = 1;

        /// <summary>
        /// Each entry pairs a display name with the culture codes listed for it.
        /// </summary>
        public IList<UiLanguageItem> DefaultUiLanguageList { get; } = new List<UiLanguageItem>
        {
            new UiLanguageItem { LanguageName = "English", LanguageCodes = new List<string> { "en", "en-US", "en-GB" } },
            new UiLanguageItem { LanguageName = "简体中文", LanguageCodes = new List<string> { "zh-Hans", "zh-CN" } },
            new UiLanguageItem { LanguageName = "日本語", LanguageCodes = new List<string> { "ja", "ja-JP" } },
        };
    }
}
