/*
 * Loads the price and payment channels for the goods key passed in on navigation, then acts on
 * whichever channel the player clicks. Navigation supplies the pay command, the hosting frame, a
 * callback and a TaskCompletionSource that the caller awaits. Each path either completes that
 * source here or hands it on. A "microsoft" channel code goes to the store purchase call. Any
 * other channel builds a signed query string on the payment URL and opens it in the in-app payment
 * page or the system browser.
 */
using SeldaLor.Controls.Payment;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using SeldaLor.ViewModels.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Windows.Security.Authentication.Web;
using Windows.System;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace SeldaLor.ViewModels
{
   internal class PaymentChannelViewModel : BaseViewModel
   {
        private string _price;
        /// <summary>
        /// Holds the goods key, comment and callback id; while it is null, SelectChannel does
        /// nothing.
        /// </summary>
        private PayCommand _payObject;
        private Action _callback;
        private Frame _navigateFrame;
        /// <summary>
        /// Source the caller awaits; it is completed on close, given to MsPayAsync, or passed to
        /// the payment page.
        /// </summary>
        private TaskCompletionSource<ApiResult> _tcs;

        public string Price
        {
            get { return _price; }
            set { this.SetProperty(ref _price, value); }
        }

        public ObservableCollection<ChannelModel> Channels { get; set; } = new ObservableCollection<ChannelModel>();

        public override void OnNavigatedTo(NavigationMode e, object param, Type sourcePageType)
        {
            base.OnNavigatedTo(e, param, sourcePageType);
            // Any other parameter type leaves the fields as they were, and Initialize still runs
            // with them.
            if (param is PaymentChannelNavigationParam navParam)
            {
                _payObject = navParam.PayObject;
                _navigateFrame = navParam.CurrentFrame;
                _callback = navParam.Callback;
                _tcs = navParam.Tcs;
            }
            // Initialize is async void and not awaited, so navigation finishes before the channels
            // arrive.
            Initialize();
        }

        internal async void Initialize()
        {
            // With no goods key, or when the request fails, the price and channel list stay
            // unchanged.
            if (!string.IsNullOrEmpty(_payObject?.GoodsKey))
            {
                var channelResult = await PaymentManager.GetPayChannelAsync(_payObject.GoodsKey);
                if (channelResult.ReturnValue)
                {
                    // 价格和支付渠道列表 
                    if (channelResult.Tag is PayChannelResponse channelResponse)
                    {
                        if (channelResponse.GoodsInfo != null)
                        {
                            Price = channelResponse.GoodsInfo.Price;
                        }
                        // Channels are appended to whatever the collection already holds.
                        foreach (var channel in channelResponse.Channels)
                        {
                            this.Channels.Add(channel);
                        }
                    }
                }
            }
        }

        public void Close()
        {
            FireCallback();
        }

        private void FireCallback()
        {
            // 取消支付
            _callback?.Invoke();
            // TrySetResult only takes effect if nothing has completed the source yet, so a later
            // close does not replace an earlier result.
            _tcs.TrySetResult(ErrorHandler.MakeErrorResult(9999));
        }

        public async void SelectChannel(object sender, ItemClickEventArgs e)
        {
            if (e.ClickedItem is ChannelModel channel)
            {
                // Clicks are ignored until setup has completed and payment settings exist.
                if (ApplicationManager2.SetupCompletedSuccessfully && ApplicationManager2.AppInfo.Payment != null)
                {
                    if (_payObject != null)
                    {
                        // A null comment becomes empty, so escaping and signing never receive
                        // null.
                        string comment = !string.IsNullOrEmpty(_payObject.Comment) ? _payObject.Comment : string.Empty;
                        // Case-insensitive match on the code; the store call gets the completion
                        // source, and the callback runs after it returns.
                        if (channel.Code.ToLower() == "microsoft")
                        {
                            await PaymentManager.MsPayAsync(_payObject.GoodsKey, comment, _payObject.CallbackId, _tcs);
                            _callback?.Invoke();
                            return;
                        }
                        else
                        {
                            var dict = new Dictionary<string, string>();
                            // The comment is escaped here and again when the query is built, so a
                            // space becomes %20 and then %2520 in the URL.
                            dict.Add("comment", Uri.EscapeDataString(comment));
                            dict.Add("callback", _payObject?.CallbackId);
                            dict.Add("goodskey", _payObject?.GoodsKey);
                            dict.Add("goodsnum", "1");
                            dict.Add("paymentType", channel.Type);
                            dict.Add("paymentCode", channel.Code);
                            dict.Add("paymentCountry", channel.Country);
                            dict.Add("token", ApplicationManager2.AppInfo.Token.Id);
                            dict.Add("version", "2");
                            // Milliseconds since the Unix epoch, formatted with the invariant
                            // culture so the digits are not localized.
                            dict.Add("timestamp", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(CultureInfo.InvariantCulture));
                            // The signing key is a literal prefix plus the app key plus the
                            // payment URL. The signature covers the ten entries above and is added
                            // after signing, so it does not sign itself.
                            var signature = MTransport.Sign("SELDALOR" + ApplicationManager2.AppKey + ApplicationManager2.AppInfo.Payment.Url, dict);
                            dict.Add("sign", signature);

                            var queryPairs = dict.Select((t) =>
                            {
                                // A null callback id or goods key is sent as an empty value.
                                return Uri.EscapeDataString(t.Key) + "=" + Uri.EscapeDataString(t.Value ?? string.Empty);
                            });
                            var sb = new StringBuilder();
                            // Pairs are joined after a "?", so a=1 and b=2 give Url?a=1&b=2.
                            sb.Append(ApplicationManager2.AppInfo.Payment.Url + "?");
                            sb.Append(string.Join("&", queryPairs));
                            var url = sb.ToString();
                            switch(channel.OpenTargetFlag)
                            {
                                case OpenTargetFlag.InAppWebView:
                                    var param = new PaymentNavigationParam
                                    {
                                        Url = url,
                                        Tcs = _tcs,
                                        Callback = _callback,
                                        CurrentFrame = _navigateFrame
                                    };
                                    // From here on, the payment page owns completing the source
                                    // and invoking the callback.
                                    _navigateFrame?.Navigate(typeof(PaymentPage), param);
                                    break;
                                case OpenTargetFlag.SystemWebBrowser:
                                    // Nothing completes the source on this path, so the caller
                                    // keeps waiting until Close.
                                    await Windows.System.Launcher.LaunchUriAsync(new Uri(url));
                                    break;
                            }
                        }
                    }
                }
            }
        }
   }
}
