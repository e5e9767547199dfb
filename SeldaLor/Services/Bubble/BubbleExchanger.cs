using System;
using SeldaLor.Models;
using SeldaLor.Services.Bubble;
using SeldaLor.Utilities;

namespace SeldaLor.Bubble
{
    /// <summary>
    /// Answers the calls a hosted page makes through the bridge's MgExchange. Each call names a
    /// method and passes a string parameter; the hooks set by the page's owner run the call, and
    /// a method nobody handles gets the empty reply. The bubble's page also reports the integral
    /// wall's installs and points, which BubbleManager raises to the game.
    /// </summary>
    internal sealed class BubbleExchanger
    {
        public Action CloseWindowAction { get; set; }

        public Action PaymentSuccessAction { get; set; }

        public Action<LoginResult> ThirdLoginStatusAction { get; set; }

        public Action<AdEventArgs> GoogleAdAction { get; set; }

        public string MgExchange(string method, string param)
        {
            switch (method)
            {
                case "closeWindow":
                    return Run(CloseWindowAction);
                case "paySuccess":
                    return Run(PaymentSuccessAction);
                case "thirdLoginStatus":
                    if (ThirdLoginStatusAction == null || !JsonParseHelper.Deserialize<LoginResult>(param, out var loginResult))
                    {
                        return string.Empty;
                    }

                    ThirdLoginStatusAction(loginResult);
                    return "1";
                case "googleAd":
                    if (GoogleAdAction == null || !JsonParseHelper.Deserialize<AdEventArgs>(param, out var adEvent))
                    {
                        return string.Empty;
                    }

                    GoogleAdAction(adEvent);
                    return "1";
                case "integralWallInstalled":
                    // The param is the package family name of the app the player installed.
                    return Run(() => BubbleSignalEventsHandler.OnBubbleIntegralWallRewardsChanged?.Invoke(null, param));
                case "integralWallPwChanged":
                    // The param is the player's new points value.
                    return Run(() => BubbleSignalEventsHandler.OnBubbleIntegralWallFirePwChangeEvents?.Invoke(null, param));
                default:
                    return string.Empty;
            }
        }

        private static string Run(Action action)
        {
            if (action == null)
            {
                return string.Empty;
            }

            action();
            return "1";
        }
    }
}
