/*
 * Builds ad requests against the backend's ad1_1 paths and turns their XML replies into ApiResult
 * objects. The constructor pairs each command name with a parse method. Each public async method
 * follows the same steps: it creates a Normal MTransport, sets the caller's AdApi as Sender and
 * names a command in ParseCommand. It then fills the path and parameters, adds token, default and
 * sign parameters in that order, and awaits RequestAsync. The parser registered under that command
 * handles the reply: it reads an AdUnit, reads an AdTasks list, maps a ResultResponse to an error
 * code, or, for back-screen reports, returns an empty result.
 */
using System;
using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using System.IO;
using System.Xml.Serialization;
using System.Text;

namespace SeldaLor.Services.LogicService
{
    internal class AdService : MService
    {
        /// <summary>
        /// Each name is both the key passed to RegisterCommand and the value set in a transport's
        /// ParseCommand, so the two uses must match exactly.
        /// </summary>
        const string GETAD = "GETAD";
        const string SHOWAD = "SHOWAD";
        const string CLICKAD = "CLICKAD";
        const string BACKSCREENAD = "BACKSCREENAD";
        const string GETTASKS = "GETTASKS";
        const string REPORTINSTALL = "REPORTINSTALL";

        /// <summary>
        /// Three report commands share ParseResult, so show, click and install replies are read the
        /// same way.
        /// </summary>
        public AdService()
        {
            RegisterCommand(GETAD, ParseAdUnit);
            RegisterCommand(SHOWAD, ParseResult);
            RegisterCommand(CLICKAD, ParseResult);
            RegisterCommand(BACKSCREENAD, ParseBackScreen);
            RegisterCommand(GETTASKS, ParseGetTasks);
            RegisterCommand(REPORTINSTALL, ParseResult);
        }

        public async Task<ApiResult> GetAdAsync(AdApi sender,string adUnitId,bool isPicture)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = GETAD;

            transport.Path = "ad1_1/index";
            transport.Parameters.Add("advertplaceKey", adUnitId);
            // Sent as "1" for a picture ad and "0" otherwise.
            transport.Parameters.Add("isPic", isPicture ? "1" : "0");

            // Every request here adds these three in the same order, with signing last, after all
            // other parameters are in place.
            transport.TryAddTokenParameter();
            transport.TryAddDefaultParameters();
            transport.TryAddSignParameter();


            var result = await transport.RequestAsync();

            return result;
        }

        /// <summary>
        /// Returns an ApiResult whose Tag holds the deserialized AdUnit. For a null, non-string or
        /// empty reply, Tag stays unset and no error code is written. Malformed XML makes
        /// XmlSerializer.Deserialize throw InvalidOperationException, which this method does not
        /// catch.
        /// </summary>
        ApiResult ParseAdUnit(MTransport transport, object target)
        {
            var result = new ApiResult();
            if (target is string xml && !string.IsNullOrEmpty(xml))
            {
                var xmlSerializer = new XmlSerializer(typeof(AdUnit));
                // The reply string is turned back into UTF-8 bytes so the serializer can read it
                // as a stream.
                using (var xmlStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)))
                {
                    if (xmlSerializer.Deserialize(xmlStream) is AdUnit adUnit)
                    {
                        result.Tag = adUnit;
                    }
                }
            }

            return result;
        }

        public async Task<ApiResult> ReportShowAdAsync(AdApi sender,string advertplaceKey,string adId,string adResourceId)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = SHOWAD;

            transport.Path = "ad1_1/show";
            transport.Parameters.Add("advertplacekey", advertplaceKey);
            transport.Parameters.Add("advertkey", adId);
            transport.Parameters.Add("advertresourceid", adResourceId);

            transport.TryAddTokenParameter();
            transport.TryAddDefaultParameters();
            transport.TryAddSignParameter();

            var result = await transport.RequestAsync();

            return result;
        }

        public async Task<ApiResult> ReportClickAdAsync(AdApi sender,string advertplaceKey,string adId,string pfn,string adResourceId, string exitAdUrl)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = CLICKAD;

            transport.Path = "ad1_1/click";
            transport.Parameters.Add("advertplacekey", advertplaceKey);
            transport.Parameters.Add("advertkey", adId);
            transport.Parameters.Add("advertresourceid", adResourceId);
            // Tells the backend whether the app named by pfn is installed at click time, as
            // reported by the sender's DetectInstall.
            transport.Parameters.Add("installstatus", sender.DetectInstall(pfn) ? "1" : "0");
            transport.Parameters.Add("exitadurl", exitAdUrl);

            transport.TryAddTokenParameter();
            transport.TryAddDefaultParameters();
            transport.TryAddSignParameter();

            var result = await transport.RequestAsync();

            return result;
        }

        /// <summary>
        /// Result is compared to "success" after lowercasing, so "Success" gives ErrorCode 0. Any
        /// other value, such as "fail" with ErrCode "1002", gives ErrorCode 1002. In that case
        /// ErrCode must hold an integer, because int.Parse throws otherwise. ErrorMessage is copied
        /// whether or not the call succeeded.
        /// </summary>
        ApiResult ParseResult(MTransport transport, object target)
        {
            var result = new ApiResult();
            if (target is string xml && !string.IsNullOrEmpty(xml))
            {
                var xmlSerializer = new XmlSerializer(typeof(ResultResponse));
                using (var xmlStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)))
                {
                    if (xmlSerializer.Deserialize(xmlStream) is ResultResponse resultInfo)
                    {
                        result.ErrorCode = resultInfo.Result.ToLower() == "success" ? 0 : int.Parse(resultInfo.ErrCode);
                        result.ErrorMessage = resultInfo.ErrMsg;
                    }
                }
            }
            return result;
        }

        public async Task<ApiResult> ReportBackScreenAdAsync(AdApi sender, string advertplaceKey, string adId, string pfn, string adResourceId, string exitAdUrl)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = BACKSCREENAD;

            transport.Path = "ad1_1/backscreen";
            transport.Parameters.Add("advertplacekey", advertplaceKey);
            transport.Parameters.Add("advertkey", adId);
            transport.Parameters.Add("advertresourceid", adResourceId);
            transport.Parameters.Add("exitadurl", string.Empty);
            // The install status is computed the same way as for a click, from pfn through the
            // sender's DetectInstall.
            transport.Parameters.Add("installstatus", sender.DetectInstall(pfn) ? "1" : "0");


            transport.TryAddTokenParameter();
            transport.TryAddDefaultParameters();
            transport.TryAddSignParameter();

            var result = await transport.RequestAsync();

            return result;
        }

        /// <summary>
        /// Ignores the reply entirely, so a back-screen report always yields a default ApiResult
        /// with no Tag and no error code set.
        /// </summary>
        ApiResult ParseBackScreen(MTransport transport,object target)
        {
            var result = new ApiResult();

            return result;
        }

        public async Task<ApiResult> GetTasksAsync(AdApi sender)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = GETTASKS;

            // Sends nothing beyond the token, default and sign parameters.
            transport.Path = "ad1_1/tasks";

            transport.TryAddTokenParameter();
            transport.TryAddDefaultParameters();
            transport.TryAddSignParameter();


            var result = await transport.RequestAsync();

            return result;
        }

        /// <summary>
        /// Works like ParseAdUnit, but deserializes an AdTasks list into Tag; the same empty-input
        /// and malformed-XML behaviour applies.
        /// </summary>
        ApiResult ParseGetTasks(MTransport transport, object target)
        {
            var result = new ApiResult();
            if (target is string xml && !string.IsNullOrEmpty(xml))
            {
                var xmlSerializer = new XmlSerializer(typeof(AdTasks));
                using (var xmlStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)))
                {
                    if (xmlSerializer.Deserialize(xmlStream) is AdTasks tasks)
                    {
                        result.Tag = tasks;
                    }
                }
            }

            return result;
        }

        public async Task<ApiResult> ReportInstallAsync(AdApi sender,string appKeys)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = REPORTINSTALL;

            transport.Path = "ad1_1/install";
            // appKeys is passed unchanged as a single appkeys value.
            transport.Parameters.Add("appkeys", appKeys);

            transport.TryAddTokenParameter();
            transport.TryAddDefaultParameters();
            transport.TryAddSignParameter();

            // The reply is read by ParseResult through the REPORTINSTALL registration.
            var result = await transport.RequestAsync();


            return result;
        }

    }
}
