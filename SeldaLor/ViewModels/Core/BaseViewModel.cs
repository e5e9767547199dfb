using System;
using SeldaLor.Models.Core;
using Windows.UI.Xaml.Navigation;

namespace SeldaLor.ViewModels.Core
{
    /// <summary>
    /// <para xml:lang="zh">视图模型基类</para>
    /// <para xml:lang="en">ViewModel base class</para>
    /// </summary>
    internal class BaseViewModel : NotifyBase, INavigationAware
    {
        /// <summary>
        /// <para xml:lang="zh">被导航至</para>
        /// <para xml:lang="en">Be navigated to</para>
        /// </summary>
        /// <param name="e">导航模式</param>
        /// <param name="param">导航参数</param>
        /// <param name="sourcePageType">源页面</param>
        public virtual void OnNavigatedTo(NavigationMode e, object param, Type sourcePageType)
        {
            System.GC.Collect();
        }

        /// <summary>
        /// <para xml:lang="zh">从此处导航</para>
        /// <para xml:lang="en">Navigate from this</para>
        /// </summary>
        /// <param name="e">导航模式</param>
        /// <param name="param">导航参数</param>
        /// <param name="sourcePageType">源页面</param>
        public virtual void OnNavigatedFrom(NavigationMode e, object param, Type sourcePageType)
        {
            System.GC.Collect();
        }

        /// <summary>
        /// <para xml:lang="zh">已加载</para>
        /// <para xml:lang="en">Loaded</para>
        /// </summary>
        public virtual void OnLoaded()
        {
        }

        /// <summary>
        /// <para xml:lang="zh">已卸载</para>
        /// <para xml:lang="en">Unloaded</para>
        /// </summary>
        public virtual void OnUnloaded()
        {

        }

        /// <summary>
        /// <para xml:lang="zh">清理</para>
        /// <para xml:lang="en">CleanUp</para>
        /// </summary>
        public virtual void OnCleanUp()
        {

        }
    }
}
