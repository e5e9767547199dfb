/*
 * Checks whether the app named by Pfn has a data folder on the device. It tries a series of folder
 * templates in turn and stops at the first hit. Check chooses the probe order and the form of the
 * name from whether Pfn parses as a GUID. DetectCore fills a template with that name, tries to
 * list the folder, and counts access denied as present.
 */
using System;
using System.IO;
using static SeldaLor.Utilities.DeviceInfo;

namespace SeldaLor.Services.Apis
{
    class AdTask
    {
        /// <summary>
        /// Each template takes the app identifier at {0}. The Sd variants point at the D: drive and
        /// the others at the C: drive.
        /// </summary>
        const string Wp8Local = @"C:\Data\Users\DefApps\AppData\{0}\Local";
        const string Wp8SdCard = @"D:\WPSystem\AppData\{0}\local";
        const string Wp81Local = @"C:\Data\Users\DefApps\APPDATA\Local\Packages\{0}\LocalState";
        const string Wp81SdCard = @"D:\WPSystem\AppData\Local\Packages\{0}\LocalState";
        public AdTask(string id, string pfn)
        {
            Id = id;
            Pfn = pfn;
        }


        public bool Check()
        {
            OsVersion[] items;
            string appId = Pfn;
            Guid guidId;
            // A GUID Pfn is rewritten in upper-case braced form, so 1234abcd-… becomes
            // {1234ABCD-…}, and the Wp8 templates are tried before the Wp81 ones. Win10 comes
            // first in both orders.
            if (!Guid.TryParse(Pfn, out guidId))
            {
                //不是guid的时候先查询packageid
                items = new[] { OsVersion.Win10, OsVersion.Wp81, OsVersion.Wp81_Sd, OsVersion.Wp8, OsVersion.Wp8_Sd };
            }
            else
            {
                //把guid转成标准guid的时候先guid
                appId = guidId.ToString("B").ToUpper();
                items = new[] { OsVersion.Win10, OsVersion.Wp8, OsVersion.Wp8_Sd, OsVersion.Wp81, OsVersion.Wp81_Sd };
            }
            bool isExist = false;
            // Each probe overwrites isExist, so the loop must break on the first true; otherwise a
            // later miss would reset it to false.
            foreach(var item in items)
            {
                switch (item)
                {
                    case OsVersion.Wp8:
                        isExist = DetectCore(Wp8Local, appId);
                        break;
                    case OsVersion.Wp8_Sd:
                        isExist = DetectCore(Wp8SdCard, appId);
                        break;
                    case OsVersion.Wp81:
                        isExist = DetectCore(Wp81Local, appId);
                        break;
                    case OsVersion.Wp81_Sd:
                        isExist = DetectCore(Wp81SdCard, appId);
                        break;
                    case OsVersion.Win10:
                        // Info.Win10Local is passed to string.Format as a template, like the
                        // constants above.
                        isExist = DetectCore(Info.Win10Local, appId);
                        break;
                }
                if (isExist)
                {
                    break;
                }
            }
            return isExist;
        }
        public string Id { get; }

        public string Pfn { get; }
        private static bool DetectCore(string template, string appId)
        {
            try
            {
                // string.Format places appId into the template, and the returned folder list is
                // discarded.
                Directory.GetDirectories(string.Format(template, appId));
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                // Access denied means the folder exists, so it counts as found.
                return true;
            }
            catch (Exception)
            {
                // Any other failure, such as a missing folder or drive, counts as not found.
                return false;
            }
        }
    }
}
