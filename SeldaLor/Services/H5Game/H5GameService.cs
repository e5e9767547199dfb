using System;
using Microsoft.UI.Xaml.Controls;
using SeldaLor.Utilities;
using SeldaLor.ViewModels;
using Windows.UI.Xaml.Controls;

namespace SeldaLor.Services.H5Game
{
    /// <summary>
    /// Runs an HTML5 game in a web view laid over the app's root panel, through H5LoaderViewModel.
    /// </summary>
    internal static class H5GameService
    {
        public static void Start(string uri)
        {
            DispatcherHelper.SafeInvoke(() =>
            {
                var webView = new WebView2();
                var vm = new H5LoaderViewModel(webView) { Url = uri };
                vm.SetNavigationCompletedCallback(() => H5GameEventsHandler.FireNavigationCompleted(0));
                webView.Loaded += vm.OnWebViewControlLoaded;
                webView.Unloaded += vm.OnWebViewControlUnloaded;
                if (VisualTreeHelper.GetRoot() is Panel root)
                {
                    root.Children.Add(webView);
                }
            });
        }
    }

    /// <summary>
    /// Tells the game that its page finished loading.
    /// </summary>
    internal static class H5GameEventsHandler
    {
        public static event EventHandler<int> NavigationCompletedEvent;

        public static void FireNavigationCompleted(int code) => NavigationCompletedEvent?.Invoke(null, code);
    }
}
