/*
 * Contract a view model implements to receive page callbacks: arrival and departure, each with the
 * navigation mode, parameter and page type, plus load, unload and cleanup hooks.
 */
using Windows.UI.Xaml.Navigation;

namespace SeldaLor.ViewModels.Core
{
    internal interface INavigationAware
    {
        /// <summary>
        /// 在此页面即将在其中显示的框架中时调用。
        /// </summary>
        /// <param name="e">描述如何访问此页的事件数据。
        ///该参数通常用于配置页。</param>
        void OnNavigatedTo(NavigationMode e, object param, System.Type sourcePageType);
        /// <summary>
        /// 在将要离开的框架中，根据此页面是否处于活动状态来调用。.
        /// </summary>
        /// <param name="e">描述如何访问此页的事件数据。
        ///该参数通常用于配置页。</param>
        void OnNavigatedFrom(NavigationMode e, object param, System.Type sourcePageType);

        void OnLoaded();

        void OnUnloaded();


        void OnCleanUp();

    }
}
