using System;
using System.Threading.Tasks;
using SeldaLor.Services.Core.Common;
using Windows.UI.Xaml.Controls;

namespace SeldaLor.Models
{
    /// <summary>
    /// What every popup page is handed when it is navigated to: the caller's task, the callback
    /// that closes the popup, and the frame the page navigates on in.
    /// </summary>
    internal abstract class NavigationParam
    {
        public TaskCompletionSource<ApiResult> Tcs { get; set; }

        public Action Callback { get; set; }

        public Frame CurrentFrame { get; set; }
    }

    internal sealed class SignInNavigationParam : NavigationParam
    {
        public int DisplayIndex { get; set; }
    }

    internal sealed class ThirdLoginNavigationParam : NavigationParam
    {
        public string Url { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }

    internal sealed class PaymentChannelNavigationParam : NavigationParam
    {
        public PayCommand PayObject { get; set; }
    }

    internal sealed class PaymentNavigationParam : NavigationParam
    {
        public string Url { get; set; }
    }

    internal sealed class SharingChannelNavigationParam : NavigationParam
    {
        public SharingCommand2 ShareObject { get; set; }
    }

    internal sealed class SharingNavigationParam : NavigationParam
    {
        public string Url { get; set; }
    }

    /// <summary>
    /// A command a hosted page sends through the bridge: its type and its JSON payload.
    /// </summary>
    internal sealed class CommandEnvelope
    {
        public string CommandType { get; set; }

        public string Payload { get; set; }
    }
}
