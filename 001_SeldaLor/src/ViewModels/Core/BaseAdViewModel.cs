using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.ViewModels.Core;

namespace SeldaLor.ViewModels
{
    /// <summary>
    /// Base of the self-hosted ad view models: holds the ad unit, its type, the completion source
    /// the caller awaits and the options, and the cache folder of the ad files.
    /// </summary>
    internal abstract class BaseAdViewModel : BaseViewModel
    {
        private bool _adUnitEnable;

        protected string AdUnitId { get; private set; }

        protected AdType2 AdType { get; private set; }

        protected TaskCompletionSource<ApiResult> Tcs { get; private set; }

        protected IAdSettingOptions Options { get; private set; }

        protected string CachePath => "Ads";

        public bool AdUnitEnable
        {
            get => _adUnitEnable;
            set => SetProperty(ref _adUnitEnable, value);
        }

        public virtual void Init(string adUnit, AdType2 adType, TaskCompletionSource<ApiResult> tcs, IAdSettingOptions options)
        {
            AdUnitId = adUnit;
            AdType = adType;
            Tcs = tcs;
            Options = options;
        }
    }

    internal abstract class BaseGoogleAdViewModel : BaseViewModel
    {
    }
}
