using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.UI.Xaml.Controls;

namespace SeldaLor.Utilities
{
    internal static class WebViewExtensions
    {
        /// <summary>
        /// Calls a global script function of the page with string arguments, each written as a
        /// JSON string literal; null arguments give a call without arguments.
        /// </summary>
        public static async Task<string> ExecuteScriptFunctionAsync(this WebView2 webView, string functionName, params string[] args)
        {
            var arguments = string.Join(",", (args ?? new string[0]).Select(a => JsonSerializer.Serialize(a ?? string.Empty)));
            return await webView.CoreWebView2.ExecuteScriptAsync($"{functionName}({arguments})");
        }
    }
}
