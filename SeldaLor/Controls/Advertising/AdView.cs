/*
 * The view of a self-hosted ad, built in code: the current item of its view model's AdList as an
 * image, a web page or a video, and a close button that asks the view model to close. A tap on the
 * ad hands the click on through the item. A full-screen ad fills the window, and its button shows
 * the skip countdown beside the close countdown; the other ads sit centred at their own size.
 */
using SeldaLor.Models;
using SeldaLor.ViewModels;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;

namespace SeldaLor.Controls.Advertising
{
    internal sealed class AdView : UserControl
    {
        private readonly IAdListViewModel _vm;
        private readonly FullScreenInterstitialAdViewModel _fullScreen;
        private readonly Border _adHost = new Border();
        private readonly Button _closeButton = new Button { Content = "\u2715" };
        private readonly TextBlock _closeTips = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        private AdvertisementDisplayItem _current;

        public AdView(IAdListViewModel vm)
        {
            _vm = vm;
            _fullScreen = vm as FullScreenInterstitialAdViewModel;

            var ad = new Grid
            {
                HorizontalAlignment = _fullScreen == null ? HorizontalAlignment.Center : HorizontalAlignment.Stretch,
                VerticalAlignment = _fullScreen == null ? VerticalAlignment.Center : VerticalAlignment.Stretch,
            };
            var bar = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top };
            bar.Children.Add(_closeTips);
            bar.Children.Add(_closeButton);
            ad.Children.Add(_adHost);
            ad.Children.Add(bar);
            Content = new Grid { Width = Window.Current.Bounds.Width, Height = Window.Current.Bounds.Height, Children = { ad } };

            _adHost.Tapped += OnAdTapped;
            _closeButton.Click += (sender, e) => _vm.Close();
            _vm.AdList.CollectionChanged += (sender, e) => Refresh();
            _vm.PropertyChanged += (sender, e) => Refresh();
            Refresh();
        }

        private void Refresh()
        {
            if (_fullScreen != null)
            {
                // The full-screen view model refuses Close until its skip countdown ends.
                _closeButton.Content = _fullScreen.TipsContent;
                _closeButton.Visibility = _fullScreen.IsSkipTipsVisible ? Visibility.Visible : Visibility.Collapsed;
                _closeTips.Text = _fullScreen.CloseTipsContent;
                _closeTips.Visibility = _fullScreen.IsCloseTipsVisible ? Visibility.Visible : Visibility.Collapsed;
            }

            var list = _vm.AdList;
            var item = _vm.SelectedIndex >= 0 && _vm.SelectedIndex < list.Count ? list[_vm.SelectedIndex] : null;
            if (item == _current)
            {
                return;
            }

            _current = item;
            _adHost.Child = item == null ? null
                : item.IsMedia ? new MediaPlayerElement { Source = item.MediaSource, AutoPlay = true }
                // A web page has no size of its own, so it takes the window's.
                : item.Url != null ? new WebView { Source = item.Url, Width = Window.Current.Bounds.Width, Height = Window.Current.Bounds.Height }
                : new Image { Source = item.Source, Stretch = _fullScreen == null ? Stretch.None : Stretch.Uniform };
        }

        private async void OnAdTapped(object sender, TappedRoutedEventArgs e)
        {
            if (_current != null)
            {
                await _current.Click();
            }
        }
    }
}
