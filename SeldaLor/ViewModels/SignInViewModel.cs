/*
 * Runs a sign-in page whose panels are picked by SelectedIndex: 0 normal login, 1 saved-account
 * login, 2 sign-up, 3 guest, 4 bind email, 5 bind phone, 6 phone-code login. The sign-in, sign-up
 * and bind actions check their input, show a localized error through UpdateErrorTipsByErrorCode,
 * or call AccountSession while IsLoading is set. A success ends in FireCallback, which invokes
 * Callback and completes Tcs; both arrive in the navigation parameter. OnNavigatedTo must run
 * first: it stores that parameter, picks the opening panel, loads saved accounts, language and
 * country codes, and hooks suspend and resume so the three code-button countdowns can subtract
 * time spent suspended.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Core;
using Windows.ApplicationModel.Resources.Core;
using Windows.Globalization;
using Windows.Storage;
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;
using Windows.Web.Http;
using SeldaLor.Controls.User;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Utilities;
using SeldaLor.ViewModels.Core;

namespace SeldaLor.ViewModels
{
    /// <summary>
    /// View model for one sign-in Page. The page is given through the constructor and used for
    /// visual states, navigation checks and reloads.
    /// </summary>
    internal class SignInViewModel : BaseViewModel
    {
        #region Variables

        /// <summary>
        /// Host page. IsTipsEnable uses it to switch visual states, OnNavigatedTo compares its type
        /// with the source page, and UpdateUiLanguage navigates to its type again. The
        /// parameterless constructor leaves it null, so those members skip their page work.
        /// </summary>
        private Page _host;

        /// <summary>
        /// Countdown length in seconds for each code button. Every timer ticks once a second, so a
        /// button stays disabled for this many ticks.
        /// </summary>
        private const int CodeTimerInterval = 60;

        /// <summary>
        /// One timer per code button. Each is created on its first start and then reused, so its
        /// Tick handler is attached once.
        /// </summary>
        private DispatcherTimer _emailCodeTimer;
        private DispatcherTimer _mobileCodeTimer;
        private DispatcherTimer _mobileLoginCodeTimer;

        /// <summary>
        /// Seconds left on each countdown. The stop methods reset these to CodeTimerInterval, and
        /// each start calls its stop method first, so every countdown begins from the full value.
        /// </summary>
        private int _emailCountDown;
        private int _mobileCountDown;
        private int _mobileLoginCountDown;

        /// <summary>
        /// UTC times recorded by OnSuspending, only for countdowns still running. OnResuming reads
        /// them to work out how long the app was suspended.
        /// </summary>
        private DateTimeOffset _lastEmailCodeTime;
        private DateTimeOffset _lastMobileCodeTime;
        private DateTimeOffset _lastMobileLoginCodeTime;

        /// <summary>
        /// Reveal mode for the control bound to NormalRevealMode. NormalTogglePassword keeps it in
        /// step with IsNormalToggleReveal.
        /// </summary>
        private PasswordRevealMode _normalRevealMode = PasswordRevealMode.Hidden;

        /// <summary>
        /// Reveal mode for the control bound to RevealMode. TogglePassword keeps it in step with
        /// IsToggleReveal.
        /// </summary>
        private PasswordRevealMode _revealMode = PasswordRevealMode.Hidden;

        /// <summary>
        /// Panel shown before the last switch to panel 0. Only ShowNormalLoginContainer sets it,
        /// and GoBack reads it to return from panel 0 to panel 1 or 2.
        /// </summary>
        private int _previousIndex = 0;

        #endregion

        #region Properties

        /// <summary>
        /// Invoked by FireCallback before Tcs completes. It is passed on unchanged when the page
        /// reloads for a language change or opens third-party login.
        /// </summary>
        public Action Callback { get; set; }

        /// <summary>
        /// Completed by FireCallback with the result of a successful sign-in, sign-up or bind.
        /// TrySetResult ignores any later completion.
        /// </summary>
        public TaskCompletionSource<ApiResult> Tcs { get; set; }

        /// <summary>
        /// Frame used to reload this page or open third-party login. UpdateUiLanguage does nothing
        /// while it is null.
        /// </summary>
        public Frame CurrentFrame { get; set; }

        private string _account;
        public string Account
        {
            get => _account;
            set => SetProperty(ref _account, value);
        }

        private string _password;
        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        private bool _isNormalToggleReveal;
        public bool IsNormalToggleReveal
        {
            get => _isNormalToggleReveal;
            set => SetProperty(ref _isNormalToggleReveal, value);
        }

        public PasswordRevealMode NormalRevealMode
        {
            get => _normalRevealMode;
            set => SetProperty(ref _normalRevealMode, value);
        }

        private bool _isToggleReveal;
        public bool IsToggleReveal
        {
            get => _isToggleReveal;
            set => SetProperty(ref _isToggleReveal, value);
        }

        public PasswordRevealMode RevealMode
        {
            get => _revealMode;
            set => SetProperty(ref _revealMode, value);
        }

        /// <summary>
        /// Saved accounts copied from the session cache in Initialize. Removing an item from this
        /// collection also deletes that account from the cache, through
        /// HistoryUsersOnCollectionChanged.
        /// </summary>
        public ObservableCollection<HistoryUser> HistoryUsers { get; set; } = new ObservableCollection<HistoryUser>();

        private HistoryUser _selectedUser;
        public HistoryUser SelectedUser
        {
            get => _selectedUser;
            // Returns early when the same reference is assigned, so re-selecting a user does not
            // repeat the binding query. A null value clears the selection without a query. Any
            // other user starts QueryBindingInfo, which is not awaited and sets IsUserBindable
            // later.
            set
            {
                if (value == _selectedUser)
                {
                    return;
                }

                SetProperty(ref _selectedUser, value);
                if (value == null)
                {
                    return;
                }

                QueryBindingInfo(value.Account);
            }
        }

        private bool _isComboOpen;
        public bool IsComboOpen
        {
            get => _isComboOpen;
            set => SetProperty(ref _isComboOpen, value);
        }

        /// <summary>
        /// True only when the selected saved account has neither an email nor a phone bound.
        /// QueryBindingInfo sets it.
        /// </summary>
        private bool _isUserBindable;
        public bool IsUserBindable
        {
            get => _isUserBindable;
            set => SetProperty(ref _isUserBindable, value);
        }

        /// <summary>
        /// Copied from the app's DisplayCustomerCenter setting in Initialize. It stays false when
        /// no app info is loaded.
        /// </summary>
        private bool _isUserProfileEnable;
        public bool IsUserProfileEnable
        {
            get => _isUserProfileEnable;
            set => SetProperty(ref _isUserProfileEnable, value);
        }

        private string _signUpAccount;
        public string SignUpAccount
        {
            get => _signUpAccount;
            set => SetProperty(ref _signUpAccount, value);
        }

        private string _signUpPassword;
        public string SignUpPassword
        {
            get => _signUpPassword;
            set => SetProperty(ref _signUpPassword, value);
        }

        private bool _isAgreementChecked;

        public bool IsAgreementChecked
        {
            get => _isAgreementChecked;
            set => SetProperty(ref _isAgreementChecked, value);
        }

        private string _guestAccount;
        public string GuestAccount
        {
            get => _guestAccount;
            set => SetProperty(ref _guestAccount, value);
        }

        private string _guestPassword;
        public string GuestPassword
        {
            get => _guestPassword;
            set => SetProperty(ref _guestPassword, value);
        }

        private string _bindEmailValue;
        public string BindEmailValue
        {
            get => _bindEmailValue;
            set => SetProperty(ref _bindEmailValue, value);
        }

        private string _bindPhoneValue;
        public string BindPhoneValue
        {
            get => _bindPhoneValue;
            set => SetProperty(ref _bindPhoneValue, value);
        }

        private string _emailValidationCode;
        public string EmailValidationCode
        {
            get => _emailValidationCode;
            set => SetProperty(ref _emailValidationCode, value);
        }

        private string _emailCodeBtnContent;
        public string EmailCodeBtnContent
        {
            get => _emailCodeBtnContent;
            set => SetProperty(ref _emailCodeBtnContent, value);
        }

        private bool _isEmailCodeBtnEnable = true;
        public bool IsEmailCodeBtnEnable
        {
            get => _isEmailCodeBtnEnable;
            set => SetProperty(ref _isEmailCodeBtnEnable, value);
        }

        private string _mobilePhone;
        public string MobilePhone
        {
            get => _mobilePhone;
            set => SetProperty(ref _mobilePhone, value);
        }

        private string _mobileValidationCode;
        public string MobileValidationCode
        {
            get => _mobileValidationCode;
            set => SetProperty(ref _mobileValidationCode, value);
        }

        private string _mobileCodeBtnContent;
        public string MobileCodeBtnContent
        {
            get => _mobileCodeBtnContent;
            set => SetProperty(ref _mobileCodeBtnContent, value);
        }

        private bool _isMobileCodeBtnEnable = true;
        public bool IsMobileCodeBtnEnable
        {
            get => _isMobileCodeBtnEnable;
            set => SetProperty(ref _isMobileCodeBtnEnable, value);
        }

        private string _mobileLoginValidationCode;
        public string MobileLoginValidationCode
        {
            get => _mobileLoginValidationCode;
            set => SetProperty(ref _mobileLoginValidationCode, value);
        }

        private string _mobileLoginCodeBtnContent;
        public string MobileLoginCodeBtnContent
        {
            get => _mobileLoginCodeBtnContent;
            set => SetProperty(ref _mobileLoginCodeBtnContent, value);
        }

        private bool _isMobileLoginCodeBtnEnable = true;
        public bool IsMobileLoginCodeBtnEnable
        {
            get => _isMobileLoginCodeBtnEnable;
            set => SetProperty(ref _isMobileLoginCodeBtnEnable, value);
        }

        private bool _isTipsEnable;
        public bool IsTipsEnable
        {
            get => _isTipsEnable;
            // Stores the value even without a host. With a host it also moves the page to the
            // "VisibleState" or "HiddenState" visual state, with transitions.
            set
            {
                SetProperty(ref _isTipsEnable, value);
                if (_host == null)
                {
                    return;
                }

                VisualStateManager.GoToState(_host, value ? "VisibleState" : "HiddenState", true);
            }
        }

        private string _errorTipsContent;
        public string ErrorTipsContent
        {
            get => _errorTipsContent;
            set => SetProperty(ref _errorTipsContent, value);
        }

        private int _selectedIndex;

        public int SelectedIndex
        {
            get => _selectedIndex;
            // Panels 1 and 2 hide the back button, and GoBack also treats them as starting panels.
            // Every assignment clears IsLoading, so a panel switch ends any loading indicator.
            set
            {
                SetProperty(ref _selectedIndex, value);
                IsGoBackVisible = value != 1 && value != 2;
                HideLoading();
            }
        }

        private bool _isGoBackVisible = true;
        public bool IsGoBackVisible
        {
            get => _isGoBackVisible;
            set => SetProperty(ref _isGoBackVisible, value);
        }

        /// <summary>
        /// Filled from the default country list. InitCountryCode later sets each entry's localized
        /// name and sorts the list by that name.
        /// </summary>
        public ObservableCollection<CountryCodeInfo> CountryCodeList { get; set; } =
            new ObservableCollection<CountryCodeInfo>(CountryCodeConfig.DefaultCountryCodeList);

        private CountryCodeInfo _selectedCountryCode;

        public CountryCodeInfo SelectedCountryCode
        {
            get => _selectedCountryCode;
            set
            {
                if (_selectedCountryCode == value)
                {
                    return;
                }

                SetProperty(ref _selectedCountryCode, value);
            }
        }

        public ObservableCollection<UiLanguageItem> UiLanguageList { get; set; } =
            new ObservableCollection<UiLanguageItem>(SeldaLor.Utilities.DeviceInfo.Info.DefaultUiLanguageList);

        private UiLanguageItem _selectedUiLanguage;

        public UiLanguageItem SelectedUiLanguage
        {
            get => _selectedUiLanguage;
            // Any change through here calls UpdateUiLanguage; InitDisplayLanguage sets the field
            // instead, so navigation does not reload the page. UpdateUiLanguage returns early
            // unless the host and CurrentFrame are set.
            set
            {
                if (_selectedUiLanguage == value)
                {
                    return;
                }

                SetProperty(ref _selectedUiLanguage, value);
                UpdateUiLanguage(value);
            }
        }

        /// <summary>
        /// Set by InitUserAgreement, and possibly replaced later by its background checks. These
        /// are plain properties that are read when ViewPrivacyUrl or ViewUserUrl opens the link.
        /// </summary>
        public string PrivacyUrl { get; set; }
        public string UserUrl { get; set; }

        private bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        private bool _isShowThirdLogins;
        public bool IsShowThirdLogins
        {
            get => _isShowThirdLogins;
            set => SetProperty(ref _isShowThirdLogins, value);
        }

        /// <summary>
        /// Third-party providers whose IsUsed flag is set, added by InitThirdLogins.
        /// </summary>
        public ObservableCollection<ThirdLoginItem> ThirdLogins { get; set; } = new ObservableCollection<ThirdLoginItem>();

        private string _displaySdkVersion;

        public string DisplaySdkVersion
        {
            get => _displaySdkVersion;
            set => SetProperty(ref _displaySdkVersion, value);
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Leaves _host null, so visual states, page reloads and the back-navigation type check
        /// have no page to work with.
        /// </summary>
        public SignInViewModel() { }

        public SignInViewModel(Page page)
        {
            SetupHost(page);
        }

        #endregion

        #region Method

        /// <summary>
        /// Ignores any parameter that is not a SignInNavigationParam. The order matters: Initialize
        /// picks the panel and loads users, then the display language is matched, then country
        /// codes are localized and one is selected.
        /// </summary>
        public override void OnNavigatedTo(NavigationMode e, object param, Type sourcePageType)
        {
            base.OnNavigatedTo(e, param, sourcePageType);
            if (!(param is SignInNavigationParam signInNavigationParam))
            {
                return;
            }

            Tcs = signInNavigationParam.Tcs;
            Callback = signInNavigationParam.Callback;
            CurrentFrame = signInNavigationParam.CurrentFrame;
            // True when navigating back from a page of this same type. Initialize then opens the
            // sign-up panel instead of the saved-account panel and ignores DisplayIndex.
            var hideHistory = e == NavigationMode.Back && sourcePageType == _host.GetType();

            Initialize(hideHistory, signInNavigationParam.DisplayIndex);
            InitDisplayLanguage();
            InitCountryCode();
        }

        public override void OnNavigatedFrom(NavigationMode e, object param, Type sourcePageType)
        {
            base.OnNavigatedFrom(e, param, sourcePageType);
            CoreApplication.Suspending -= OnSuspending;
            CoreApplication.Resuming -= OnResuming;
        }

        private void SetupHost(Page page)
        {
            _host = page;
        }

        /// <summary>
        /// Picks the opening panel in two steps. First the default: the saved-account panel when
        /// the cache holds any non-null combo user (sign-up instead when hideHistory is set),
        /// otherwise sign-up. Then a non-negative displayIndex overrides it unless hideHistory is
        /// set. For example, displayIndex 3 with saved users opens the guest panel, and
        /// displayIndex -1 keeps the default.
        /// </summary>
        private void Initialize(bool hideHistory, int displayIndex)
        {
            // InitThirdLogins is async void and is not awaited, so the provider list fills in
            // after Initialize has moved on.
            InitUserAgreement();
            InitThirdLogins();

            if (AccountSession.CacheUserData != null)
            {
                if (AccountSession.CacheUserData.ComboUsers.Any(t => t != null))
                {
                    if (hideHistory)
                    {
                        ShowSignUpContainer();
                    }
                    else
                    {
                        ShowHistoryLoginContainer();
                    }

                    // Null entries are skipped here, matching the Any check above.
                    foreach (var user in AccountSession.CacheUserData.ComboUsers)
                    {
                        if (user == null)
                        {
                            continue;
                        }

                        HistoryUsers.Add(user);
                    }

                    // Removing the handler before adding it keeps a repeated Initialize from
                    // attaching it twice. It is attached after the adds, and it ignores adds
                    // anyway.
                    HistoryUsers.CollectionChanged -= HistoryUsersOnCollectionChanged;
                    HistoryUsers.CollectionChanged += HistoryUsersOnCollectionChanged;
                    // Goes through the SelectedUser setter, so the first saved user's binding
                    // status is queried at once.
                    SelectedUser = HistoryUsers.FirstOrDefault();
                }
                else
                {
                    ShowSignUpContainer();
                }
            }
            else
            {
                ShowSignUpContainer();
            }

            // Panels 4 and 5 switch only after PrepareContinueSignIn signs in the selected saved
            // user. When that fails, the panel chosen above stays.
            if (displayIndex >= 0 && !hideHistory)
            {
                switch (displayIndex)
                {
                    case 0:
                        ShowNormalLoginContainer();
                        break;
                    case 1:
                        ShowHistoryLoginContainer();
                        break;
                    case 2:
                        ShowSignUpContainer();
                        break;
                    case 3:
                        ShowGuestLoginContainer();
                        break;
                    case 4:
                        ShowBindEmailContainer();
                        break;
                    case 5:
                        ShowBindPhoneContainer();
                        break;
                    case 6:
                        ShowMobileSignInContainer();
                        break;
                }
            }

            if (ApplicationManager2.AppInfo != null)
            {
                IsUserProfileEnable = ApplicationManager2.AppInfo.DisplayCustomerCenter;
            }

            // OnNavigatedFrom removes these, so the countdown adjustments run only while this page
            // is showing.
            CoreApplication.Suspending += OnSuspending;
            CoreApplication.Resuming += OnResuming;
            // Shows the SDK version prefixed with "v".
            DisplaySdkVersion = "v" + DeviceInfo.Info.SdkVersion;
        }

        /// <summary>
        /// Reacts only to removals. Each removed account is deleted from the session cache without
        /// awaiting, and the account dropdown is closed. When the last saved account goes, the page
        /// falls back to sign-up, since panel 1 would have nothing to show.
        /// </summary>
        private void HistoryUsersOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != NotifyCollectionChangedAction.Remove)
            {
                return;
            }

            foreach (HistoryUser user in e.OldItems)
            {
                AccountSession.DeleteCacheUserAsync(user.Account);
            }

            IsComboOpen = false;
            if (HistoryUsers.Count == 0)
            {
                ShowSignUpContainer();
            }
        }

        /// <summary>
        /// Does nothing when the list is empty. It is called from OnNavigatedTo and each time panel
        /// 5 or 6 opens, so names are localized again and the selection is reset to the device
        /// region each time, dropping an earlier manual choice.
        /// </summary>
        private void InitCountryCode()
        {
            if (!CountryCodeList.Any())
            {
                return;
            }

            // A default GeographicRegion is the user's home region. Its two-letter code is matched
            // against each entry's Code.
            var geographicRegion = new GeographicRegion();
            var code = geographicRegion.CodeTwoLetter;

            foreach (var countryCode in CountryCodeList)
            {
                // Looks up the name by the resource key "CountryCode_" plus the code. For example,
                // Code "DE" reads "CountryCode_DE".
                countryCode.Country = ResourceLoaderHelper.GetString($"CountryCode_{countryCode.Code}");
            }

            CountryCodeList.Sort(t => t.Country);
            var selectedCountryCode = CountryCodeList.FirstOrDefault(t => t.Code == code);
            // Falls back to the first entry in sorted order when no entry matches the region code.
            SelectedCountryCode = selectedCountryCode ?? CountryCodeList.FirstOrDefault();
        }

        /// <summary>
        /// Picks the first language item whose LanguageCodes contains the current display language,
        /// ignoring case. Without a match it picks the item named "English". If that item is
        /// missing too, SelectedUiLanguage stays null.
        /// </summary>
        private void InitDisplayLanguage()
        {
            foreach (var uiLanguageItem in UiLanguageList)
            {
                if (!string.IsNullOrEmpty(uiLanguageItem.LanguageCodes.FirstOrDefault(t =>
                    t.ToLower() == ApplicationManager2.DisplayLanguage.ToLower())))
                {
                    SetProperty(ref _selectedUiLanguage, uiLanguageItem, nameof(SelectedUiLanguage));
                    break;
                }
            }

            if(SelectedUiLanguage == null)
            {
                SetProperty(ref _selectedUiLanguage, UiLanguageList.FirstOrDefault(t => t.LanguageName == "English"), nameof(SelectedUiLanguage));
            }

            // Gives all three code buttons the localized default label. These are the same text
            // the stop methods restore.
            MobileCodeBtnContent = MobileLoginCodeBtnContent = EmailCodeBtnContent = ResourceLoaderHelper.GetString("GetCodeButton/Content");
        }

        /// <summary>
        /// Builds both policy links only after setup has succeeded and both URLs are present in the
        /// app's privacy settings. Otherwise PrivacyUrl and UserUrl keep their earlier values.
        /// </summary>
        private void InitUserAgreement()
        {
            if (!ApplicationManager2.SetupCompletedSuccessfully)
            {
                return;
            }

            if (ApplicationManager2.AppInfo.Privacy == null)
            {
                return;
            }

            var privacyUrl = ApplicationManager2.AppInfo.Privacy.PolicyUrl;
            var userUrl = ApplicationManager2.AppInfo.Privacy.UserUrl;
            if (string.IsNullOrEmpty(privacyUrl) || string.IsNullOrEmpty(userUrl))
            {
                return;
            }

            // Adds the app token and app key as the query string to both links.
            privacyUrl += $"?token={ApplicationManager2.AppInfo.Token.Id}&app_key={ApplicationManager2.AppKey}";
            userUrl += $"?token={ApplicationManager2.AppInfo.Token.Id}&app_key={ApplicationManager2.AppKey}";

            PrivacyUrl = privacyUrl;
            UserUrl = userUrl;

            // A "{0}" placeholder is replaced with the UI language, and a HEAD request checks the
            // result in the background. On an exception or a failed status, the link becomes the
            // pre-substitution URL with "{0}/" removed. For example, ".../{0}/policy?token=..."
            // first becomes ".../en/policy?token=..." and falls back to ".../policy?token=...".
            if (PrivacyUrl.Contains("{0}"))
            {
                var uiLanguage = DeviceInfo.Info.UiLanguage;
                PrivacyUrl = PrivacyUrl.Replace("{0}", uiLanguage);
                // Not awaited, so InitUserAgreement returns before the check finishes and the link
                // may change later from a worker thread.
                Task.Run(async () =>
                {
                    using (var httpClient = new HttpClient())
                    {
                        var httpRequestMessage = new HttpRequestMessage
                        {
                            RequestUri = new Uri(PrivacyUrl),
                            Method = HttpMethod.Head
                        };
                        try
                        {
                            var httpResponseMessage = await httpClient.SendRequestAsync(httpRequestMessage);
                            // EnsureSuccessStatusCode throws on a non-success status, so a missing
                            // localized page also reaches the fallback below.
                            httpResponseMessage?.EnsureSuccessStatusCode();
                        }
                        catch
                        {
                            // Builds the fallback from the local privacyUrl, which still holds the
                            // "{0}" placeholder, not from the substituted PrivacyUrl.
                            PrivacyUrl = privacyUrl.Replace("{0}/", "");
                        }
                    }
                });
            }

            if (UserUrl.Contains("{0}"))
            {
                var uiLanguage = DeviceInfo.Info.UiLanguage;
                UserUrl = UserUrl.Replace("{0}", uiLanguage);
                Task.Run(async () =>
                {
                    using (var httpClient = new HttpClient())
                    {
                        var httpRequestMessage = new HttpRequestMessage
                        {
                            RequestUri = new Uri(UserUrl),
                            Method = HttpMethod.Head
                        };
                        try
                        {
                            var httpResponseMessage = await httpClient.SendRequestAsync(httpRequestMessage);
                            httpResponseMessage?.EnsureSuccessStatusCode();
                        }
                        catch
                        {
                            UserUrl = userUrl.Replace("{0}/", "");
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Waits for the language setup before reading the provider list. It stops when no app info
        /// or provider list is loaded, and IsShowThirdLogins then keeps its earlier value.
        /// </summary>
        private async void InitThirdLogins()
        {
            await ApplicationManager2.InitLanguage();
            if (ApplicationManager2.AppInfo == null || ApplicationManager2.AppInfo.ThirdLoginList == null)
            {
                return;
            }

            foreach (var thirdLogin in ApplicationManager2.AppInfo.ThirdLoginList)
            {
                if (thirdLogin.IsUsed)
                {
                    ThirdLogins.Add(thirdLogin);
                }
            }

            IsShowThirdLogins = ThirdLogins.Any();
        }

        /// <summary>
        /// Runs Callback first and then completes Tcs. Because TrySetResult is used, a second call
        /// does not throw and does not change the first result.
        /// </summary>
        public void FireCallback(ApiResult result)
        {
            Callback?.Invoke();
            Tcs.TrySetResult(result);
        }

        /// <summary>
        /// The IsLoading guard stops a second request while one is in progress. An empty account or
        /// password shows error 599 without any server call.
        /// </summary>
        public async void SignIn()
        {
            if (IsLoading)
            {
                return;
            }

            ResetErrorTips();

            if (string.IsNullOrEmpty(Account)
                || string.IsNullOrEmpty(Password))
            {
                UpdateErrorTipsByErrorCode(599);
                return;
            }

            TrackEventManager.TrackEvent("press_sign_in_btn");
            await SignInInternal(Account, Password);
        }

        public async void ContinueSignIn()
        {
            await PrepareContinueSignIn(true);
        }

        /// <summary>
        /// Signs in with the selected saved account's stored credentials. It returns false without
        /// showing a tip when a request is already running or the saved user has no account or
        /// password. The bind panels pass false, signing in without ending the flow. ContinueSignIn
        /// and ViewUserProfile pass true.
        /// </summary>
        public async Task<bool> PrepareContinueSignIn(bool fireCallback)
        {
            if (IsLoading)
            {
                return false;
            }

            ResetErrorTips();

            if (string.IsNullOrEmpty(SelectedUser?.Account)
                || string.IsNullOrEmpty(SelectedUser.Password))
            {
                return false;
            }

            TrackEventManager.TrackEvent("press_continue_sign_in_btn");
            return await ContinueSignInInternal(SelectedUser.Account, SelectedUser.Password, fireCallback);
        }

        /// <summary>
        /// Returns silently, with no loading indicator and no tip, when IsEnableNewCacheUserCount
        /// refuses the account. Otherwise it ends any current session, signs in, and on success
        /// refreshes assets before FireCallback.
        /// </summary>
        private async Task SignInInternal(string account, string password)
        {
            var isNeedUpAccount = await AccountSession.IsEnableNewCacheUserCount(account);
            if (!isNeedUpAccount)
            {
                return;
            }

            ShowLoading();
            // Ends the current session first, so the new sign-in does not start while another
            // account is signed in.
            await SignOutInternal();

            TrackEventManager.TrackEvent("sign_in_req_start");
            var result = await AccountSession.SignInAsync(account, password);
            if (result.ReturnValue)
            {
                TrackEventManager.TrackEvent("sign_in_req_end");
                await PaymentManager.UpdateAssetsAsync(1);
                FireCallback(result);
            }
            else
            {
                UpdateErrorTipsByErrorCode(result.ErrorCode);
                TrackEventManager.TrackEvent("sign_in_req_fail", $"{result.ErrorCode},{account}");
            }

            HideLoading();
        }

        /// <summary>
        /// Same sequence as SignInInternal but without the cache-count check. It returns the
        /// sign-in outcome so callers can switch panels only on success.
        /// </summary>
        private async Task<bool> ContinueSignInInternal(string account, string password, bool fireCallback)
        {
            ShowLoading();
            await SignOutInternal();
            TrackEventManager.TrackEvent("continue_sign_in_req_start");
            var result = await AccountSession.SignInAsync(account, password);
            if (result.ReturnValue)
            {
                TrackEventManager.TrackEvent("continue_sign_in_req_end");
                await PaymentManager.UpdateAssetsAsync(1);
                if (fireCallback)
                {
                    FireCallback(result);
                }
            }
            else
            {
                UpdateErrorTipsByErrorCode(result.ErrorCode);
                TrackEventManager.TrackEvent("continue_sign_in_req_fail", $"{result.ErrorCode},{account}");
            }

            HideLoading();
            return result.ReturnValue;
        }

        /// <summary>
        /// Signs out only when a session exists, so it is harmless to call before every sign-in or
        /// sign-up.
        /// </summary>
        private async Task SignOutInternal()
        {
            if (!AccountSession.IsSignedIn)
            {
                return;
            }

            await AccountSession.SignOutAsync();
        }

        /// <summary>
        /// The query is awaited, so the selection may change before it returns. A result is applied
        /// only when SelectedUser still has the queried account, which drops replies for users no
        /// longer selected. Failed queries and tags of another type leave IsUserBindable unchanged.
        /// </summary>
        private async void QueryBindingInfo(string account)
        {
            var result = await AccountSession.QueryBindingAsync(account);
            if (!result.ReturnValue)
            {
                return;
            }

            if (SelectedUser == null || SelectedUser.Account != account)
            {
                return;
            }

            if (!(result.Tag is BindingStatus bindingData))
            {
                return;
            }

            IsUserBindable = !bindingData.IsBindEmail && !bindingData.IsBindPhone;
        }

        /// <summary>
        /// Runs its checks in order and shows only the first failure: empty fields (599), account
        /// format (601), password format (602), unchecked agreement (613), and the server's
        /// registration permission (612). Only after all of these does it register.
        /// </summary>
        public async void SignUp()
        {
            if (IsLoading)
            {
                return;
            }

            ResetErrorTips();

            if (string.IsNullOrEmpty(SignUpAccount) || string.IsNullOrEmpty(SignUpPassword))
            {
                UpdateErrorTipsByErrorCode(599);
                return;
            }

            if (!StringHelper.IsValidAccount(SignUpAccount))
            {
                UpdateErrorTipsByErrorCode(601);
                return;
            }

            if (!StringHelper.IsValidPassword(SignUpPassword))
            {
                UpdateErrorTipsByErrorCode(602);
                return;
            }

            if (!IsAgreementChecked)
            {
                UpdateErrorTipsByErrorCode(613);
                return;
            }

            var result = await AccountSession.AllowRegisterAsync();
            if (!result.ReturnValue)
            {
                UpdateErrorTipsByErrorCode(612);
                return;
            }

            TrackEventManager.TrackEvent("press_sign_up_btn");
            await SignUpInternal(SignUpAccount, SignUpPassword);
        }

        /// <summary>
        /// Same gate and sign-out as SignInInternal, but it does not refresh assets before
        /// FireCallback.
        /// </summary>
        private async Task SignUpInternal(string account, string password)
        {
            var isNeedUpAccount = await AccountSession.IsEnableNewCacheUserCount(account);
            if (!isNeedUpAccount)
            {
                return;
            }

            ShowLoading();
            await SignOutInternal();

            TrackEventManager.TrackEvent("normal_sign_up_req_start");
            var result = await AccountSession.NormalSignUpAsync(account, password);
            if (result.ReturnValue)
            {
                TrackEventManager.TrackEvent("normal_sign_up_req_end");
                FireCallback(result);
            }
            else
            {
                UpdateErrorTipsByErrorCode(result.ErrorCode);
                TrackEventManager.TrackEvent("normal_sign_up_req_fail", $"{result.ErrorCode},{account}");
            }

            HideLoading();
        }

        /// <summary>
        /// Asks the server for a new guest account and password each time the guest panel opens,
        /// replacing earlier values. A failed request or a tag of another type keeps the current
        /// credentials.
        /// </summary>
        private async void FetchGuestInfo()
        {
            var result = await AccountSession.GetNewAccountAsync();
            if (!result.ReturnValue)
            {
                return;
            }

            if (!(result.Tag is GuestAccountInfo accountAndPassword))
            {
                return;
            }

            GuestAccount = accountAndPassword.Account;
            GuestPassword = accountAndPassword.Password;
        }

        /// <summary>
        /// Empty guest credentials or a refused cache count return without a tip. The loading
        /// indicator is shown before the registration-permission check, and the guest credentials
        /// are then registered through NormalSignUpAsync. A failed sign-up is recorded only as a
        /// tracking event.
        /// </summary>
        public async void GuestLogin()
        {
            if (IsLoading)
            {
                return;
            }

            ResetErrorTips();

            if (string.IsNullOrEmpty(GuestAccount) || string.IsNullOrEmpty(GuestPassword))
            {
                return;
            }

            var isNeedUpAccount = await AccountSession.IsEnableNewCacheUserCount(GuestAccount);
            if (!isNeedUpAccount)
            {
                return;
            }

            if (!IsAgreementChecked)
            {
                UpdateErrorTipsByErrorCode(613);
                return;
            }

            ShowLoading();
            var result = await AccountSession.AllowRegisterAsync();
            if (!result.ReturnValue)
            {
                UpdateErrorTipsByErrorCode(612);
                HideLoading();
                return;
            }

            TrackEventManager.TrackEvent("press_guest_sign_up_btn");
            await SignOutInternal();
            TrackEventManager.TrackEvent("guest_sign_up_req_start");
            result = await AccountSession.NormalSignUpAsync(GuestAccount, GuestPassword);
            if (result.ReturnValue)
            {
                TrackEventManager.TrackEvent("guest_sign_up_req_end");
                FireCallback(result);
            }
            else
            {
                TrackEventManager.TrackEvent("guest_sign_up_req_fail", $"{result.ErrorCode},{GuestAccount}");
            }

            HideLoading();
        }

        /// <summary>
        /// Checks for an empty address (632) and then the email format (633). The countdown starts
        /// after the request whether or not the server accepted it.
        /// </summary>
        public async void GetEmailBindCode()
        {
            ResetErrorTips();

            if (string.IsNullOrEmpty(BindEmailValue))
            {
                UpdateErrorTipsByErrorCode(632);
                return;
            }

            if (!StringHelper.IsEmail(BindEmailValue))
            {
                UpdateErrorTipsByErrorCode(633);
                return;
            }

            ShowLoading();
            var result = await AccountSession.GetCodeInBindEmailAsync(BindEmailValue);
            if (!result.ReturnValue)
            {
                UpdateErrorTipsByErrorCode(result.ErrorCode);
            }

            EmailCodeStartTimer();
            HideLoading();
        }

        public async void BindEmail()
        {
            ResetErrorTips();

            if (string.IsNullOrEmpty(BindEmailValue))
            {
                UpdateErrorTipsByErrorCode(632);
                return;
            }

            if (!StringHelper.IsEmail(BindEmailValue))
            {
                UpdateErrorTipsByErrorCode(633);
                return;
            }

            if (string.IsNullOrEmpty(EmailValidationCode))
            {
                UpdateErrorTipsByErrorCode(624);
                return;
            }

            ShowLoading();
            var result = await AccountSession.BindEmailAndSignInAsync(BindEmailValue, EmailValidationCode);
            if (result.ReturnValue)
            {
                FireCallback(result);
            }
            else
            {
                UpdateErrorTipsByErrorCode(result.ErrorCode);
            }

            HideLoading();
        }

        public async void GetPhoneBindCode()
        {
            ResetErrorTips();

            // An empty number and a missing country code both report the same code, 622.
            if (string.IsNullOrEmpty(BindPhoneValue))
            {
                UpdateErrorTipsByErrorCode(622);
                return;
            }

            if (SelectedCountryCode == null)
            {
                UpdateErrorTipsByErrorCode(622);
                return;
            }

            ShowLoading();
            // Sends the number as "area-number", for example TelAreaCode 44 and number 12345 give
            // "44-12345".
            var result = await AccountSession.GetCodeInBindPhoneAsync($"{SelectedCountryCode.TelAreaCode}-{_bindPhoneValue}");
            if (!result.ReturnValue)
            {
                UpdateErrorTipsByErrorCode(result.ErrorCode);
            }

            MobileCodeStartTimer();
            HideLoading();
        }

        /// <summary>
        /// Needs the same number and country as GetPhoneBindCode plus the received code. A
        /// successful bind also signs in and ends the flow through FireCallback.
        /// </summary>
        public async void BindMobile()
        {
            ResetErrorTips();

            if (string.IsNullOrEmpty(BindPhoneValue))
            {
                UpdateErrorTipsByErrorCode(622);
                return;
            }

            if (SelectedCountryCode == null)
            {
                UpdateErrorTipsByErrorCode(622);
                return;
            }

            if (string.IsNullOrEmpty(MobileValidationCode))
            {
                UpdateErrorTipsByErrorCode(624);
                return;
            }

            ShowLoading();
            var result = await AccountSession.BindPhoneAndSignInAsync(
                $"{SelectedCountryCode.TelAreaCode}-{BindPhoneValue}", MobileValidationCode);
            if (result.ReturnValue)
            {
                FireCallback(result);
            }
            else
            {
                UpdateErrorTipsByErrorCode(result.ErrorCode);
            }

            HideLoading();
        }

        /// <summary>
        /// Uses MobilePhone, the phone-login field, rather than BindPhoneValue. It tracks the
        /// start, end and failure of the request with the full "area-number" string and starts the
        /// phone-login countdown after any reply.
        /// </summary>
        public async void GetMobileSignInCode()
        {
            ResetErrorTips();

            if (string.IsNullOrEmpty(MobilePhone))
            {
                UpdateErrorTipsByErrorCode(605);
                return;
            }

            if (SelectedCountryCode == null)
            {
                UpdateErrorTipsByErrorCode(605);
                return;
            }

            ShowLoading();
            TrackEventManager.TrackEvent("press_get_phone_code");

            TrackEventManager.TrackEvent("get_code_req_start", $"{SelectedCountryCode.TelAreaCode}-{MobilePhone}");
            var result = await AccountSession.GetCodeAsync($"{SelectedCountryCode.TelAreaCode}-{MobilePhone}");
            if (result.ReturnValue)
            {
                TrackEventManager.TrackEvent("get_code_req_end");
            }
            else
            {
                TrackEventManager.TrackEvent("get_code_req_fail", $"{result.ErrorCode},{SelectedCountryCode.TelAreaCode}-{MobilePhone}");
                UpdateErrorTipsByErrorCode(result.ErrorCode);
            }

            MobileLoginCodeStartTimer();
            HideLoading();
        }

        /// <summary>
        /// Ends any current session and then signs in or registers by phone through
        /// PhoneSignUpAsync with the received code. The failure event records only the error code.
        /// </summary>
        public async void MobileLogin()
        {
            ResetErrorTips();

            if (string.IsNullOrEmpty(MobilePhone))
            {
                UpdateErrorTipsByErrorCode(670);
                return;
            }

            if (SelectedCountryCode == null)
            {
                UpdateErrorTipsByErrorCode(670);
                return;
            }

            if (string.IsNullOrEmpty(MobileLoginValidationCode))
            {
                UpdateErrorTipsByErrorCode(607);
                return;
            }

            ShowLoading();
            TrackEventManager.TrackEvent("press_phone_sign_up_btn");
            await SignOutInternal();
            TrackEventManager.TrackEvent("phone_sign_up_req_start", $"{SelectedCountryCode.TelAreaCode}-{MobilePhone}");
            var result = await AccountSession.PhoneSignUpAsync($"{SelectedCountryCode.TelAreaCode}-{MobilePhone}", MobileLoginValidationCode);
            if (result.ReturnValue)
            {
                TrackEventManager.TrackEvent("phone_sign_up_req_end");
                FireCallback(result);
            }
            else
            {
                TrackEventManager.TrackEvent("phone_sign_up_req_fail", $"{result.ErrorCode}");
                UpdateErrorTipsByErrorCode(result.ErrorCode);
            }

            HideLoading();
        }

        /// <summary>
        /// Calling the stop method first resets the count to CodeTimerInterval and halts a running
        /// countdown, so a second request restarts from the full time. Trace: start leaves 60 and
        /// the default label; the first tick shows "59s"; the 60th tick reaches 0 and calls stop,
        /// which restores the label, re-enables the button and resets the count.
        /// </summary>
        private void EmailCodeStartTimer()
        {
            EmailCodeStopTimer();
            if (_emailCodeTimer == null)
            {
                _emailCodeTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 1) };
                _emailCodeTimer.Tick += (sender, o) =>
                {
                    // The guard keeps the count from going negative when a tick arrives after the
                    // count already reached zero.
                    if (_emailCountDown > 0)
                    {
                        _emailCountDown--;
                    }

                    EmailCodeBtnContent = $"{_emailCountDown}s";

                    if (_emailCountDown == 0)
                    {
                        EmailCodeStopTimer();
                    }
                };
            }

            _emailCodeTimer.Start();
            IsEmailCodeBtnEnable = false;
        }

        private void EmailCodeStopTimer()
        {
            _emailCountDown = CodeTimerInterval;
            IsEmailCodeBtnEnable = true;
            EmailCodeBtnContent = ResourceLoaderHelper.GetString("GetCodeButton/Content");
            _emailCodeTimer?.Stop();
        }

        /// <summary>
        /// Same countdown as EmailCodeStartTimer, for the bind-phone code button.
        /// </summary>
        private void MobileCodeStartTimer()
        {
            MobileCodeStopTimer();
            if (_mobileCodeTimer == null)
            {
                _mobileCodeTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 1) };
                _mobileCodeTimer.Tick += (sender, o) =>
                {
                    if (_mobileCountDown > 0)
                    {
                        _mobileCountDown--;
                    }

                    MobileCodeBtnContent = $"{_mobileCountDown}s";

                    if (_mobileCountDown == 0)
                    {
                        MobileCodeStopTimer();
                    }
                };
            }

            _mobileCodeTimer.Start();
            IsMobileCodeBtnEnable = false;
        }

        private void MobileCodeStopTimer()
        {
            _mobileCountDown = CodeTimerInterval;
            IsMobileCodeBtnEnable = true;
            MobileCodeBtnContent = ResourceLoaderHelper.GetString("GetCodeButton/Content");
            _mobileCodeTimer?.Stop();
        }

        /// <summary>
        /// Same countdown as EmailCodeStartTimer, for the phone-login code button.
        /// </summary>
        private void MobileLoginCodeStartTimer()
        {
            MobileLoginCodeStopTimer();
            if (_mobileLoginCodeTimer == null)
            {
                _mobileLoginCodeTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 1) };
                _mobileLoginCodeTimer.Tick += (sender, o) =>
                {
                    if (_mobileLoginCountDown > 0)
                    {
                        _mobileLoginCountDown--;
                    }

                    MobileLoginCodeBtnContent = $"{_mobileLoginCountDown}s";

                    if (_mobileLoginCountDown == 0)
                    {
                        MobileLoginCodeStopTimer();
                    }
                };
            }

            _mobileLoginCodeTimer.Start();
            IsMobileLoginCodeBtnEnable = false;
        }

        private void MobileLoginCodeStopTimer()
        {
            _mobileLoginCountDown = CodeTimerInterval;
            IsMobileLoginCodeBtnEnable = true;
            MobileLoginCodeBtnContent = ResourceLoaderHelper.GetString("GetCodeButton/Content");
            _mobileLoginCodeTimer?.Stop();
        }

        /// <summary>
        /// A disabled code button means its countdown is running, so only those countdowns get a
        /// suspend time.
        /// </summary>
        private void OnSuspending(object sender, SuspendingEventArgs suspendingEventArgs)
        {
            if (!IsEmailCodeBtnEnable)
            {
                _lastEmailCodeTime = DateTimeOffset.UtcNow;
            }

            if (!IsMobileCodeBtnEnable)
            {
                _lastMobileCodeTime = DateTimeOffset.UtcNow;
            }

            if (!IsMobileLoginCodeBtnEnable)
            {
                _lastMobileLoginCodeTime = DateTimeOffset.UtcNow;
            }
        }

        /// <summary>
        /// Subtracts whole seconds spent suspended from each running countdown. Example: 45 seconds
        /// left and 50.7 seconds suspended gives 45 - 50 = -5, so that countdown stops and its
        /// button returns. With 20 seconds suspended, 25 remain and the timer continues from there.
        /// </summary>
        private void OnResuming(object sender, object args)
        {
            if (!IsEmailCodeBtnEnable)
            {
                var ts = DateTimeOffset.UtcNow - _lastEmailCodeTime;
                if (ts.TotalSeconds > 0)
                {
                    _emailCountDown -= (int)ts.TotalSeconds;
                    if (_emailCountDown <= 0)
                    {
                        EmailCodeStopTimer();
                    }
                }
            }

            if (!IsMobileCodeBtnEnable)
            {
                var ts = DateTimeOffset.UtcNow - _lastMobileCodeTime;
                if (ts.TotalSeconds > 0)
                {
                    _mobileCountDown -= (int)ts.TotalSeconds;
                    if (_mobileCountDown <= 0)
                    {
                        MobileCodeStopTimer();
                    }
                }
            }

            if (!IsMobileLoginCodeBtnEnable)
            {
                var ts = DateTimeOffset.UtcNow - _lastMobileLoginCodeTime;
                if (ts.TotalSeconds > 0)
                {
                    _mobileLoginCountDown -= (int)ts.TotalSeconds;
                    if (_mobileLoginCountDown <= 0)
                    {
                        MobileLoginCodeStopTimer();
                    }
                }
            }
        }

        /// <summary>
        /// Flips the flag, and the reveal mode follows it: Visible when the flag is true, Hidden
        /// when false.
        /// </summary>
        public void NormalTogglePassword()
        {
            IsNormalToggleReveal = !IsNormalToggleReveal;
            NormalRevealMode = IsNormalToggleReveal ? PasswordRevealMode.Visible : PasswordRevealMode.Hidden;
        }

        public void TogglePassword()
        {
            IsToggleReveal = !IsToggleReveal;
            RevealMode = IsToggleReveal ? PasswordRevealMode.Visible : PasswordRevealMode.Hidden;
        }

        /// <summary>
        /// Only this panel switch records the previous panel, so GoBack from panel 0 can return to
        /// where the user came from.
        /// </summary>
        public void ShowNormalLoginContainer()
        {
            _previousIndex = SelectedIndex;
            SelectedIndex = 0;
            CloseTips();
        }

        public void ShowHistoryLoginContainer()
        {
            SelectedIndex = 1;
            CloseTips();
        }

        public void ShowSignUpContainer()
        {
            SelectedIndex = 2;
            CloseTips();
        }

        /// <summary>
        /// Each visit fetches fresh guest credentials. The request is not awaited, so the fields
        /// fill in after the panel shows.
        /// </summary>
        public void ShowGuestLoginContainer()
        {
            SelectedIndex = 3;
            FetchGuestInfo();
            CloseTips();
        }

        /// <summary>
        /// Signs in the selected saved user without ending the flow, and switches to panel 4 only
        /// when that succeeds. On failure, ContinueSignInInternal has already shown the error tip.
        /// </summary>
        public async void ShowBindEmailContainer()
        {
            if (await PrepareContinueSignIn(false))
            {
                SelectedIndex = 4;
                CloseTips();
            }
        }

        /// <summary>
        /// Like ShowBindEmailContainer, for panel 5. It also reselects the country code from the
        /// device region.
        /// </summary>
        public async void ShowBindPhoneContainer()
        {
            if (await PrepareContinueSignIn(false))
            {
                SelectedIndex = 5;
                CloseTips();
                InitCountryCode();
            }
        }

        private void ShowMobileSignInContainer()
        {
            SelectedIndex = 6;
            CloseTips();
            InitCountryCode();
        }

        public void ResetErrorTips()
        {
            IsTipsEnable = false;
            ErrorTipsContent = null;
        }

        /// <summary>
        /// Reads the message from the resource key "ErrorCode" plus the code, falling back to
        /// "ErrorCodeUnknown". It then puts the "ErrorCodePrefix" format, filled with the code, in
        /// front. For example, code 602 reads "ErrorCode602". Code 0 hides the tip but still sets
        /// the text.
        /// </summary>
        public void UpdateErrorTipsByErrorCode(int errorCode)
        {
            IsTipsEnable = errorCode != 0;
            var message = ResourceLoaderHelper.GetString($"ErrorCode{errorCode}");
            if (string.IsNullOrEmpty(message))
            {
                message = ResourceLoaderHelper.GetString("ErrorCodeUnknown");
            }

            ErrorTipsContent = string.Format(ResourceLoaderHelper.GetString("ErrorCodePrefix"), errorCode) + message;
        }

        public void CloseTips()
        {
            IsTipsEnable = false;
        }

        /// <summary>
        /// Back targets by panel: 3 and 6 go to sign-up, 4 and 5 go to saved-account login. Panel 0
        /// goes to 1 or 2 according to _previousIndex and otherwise stays. Panels 1 and 2 hide the
        /// back button, so the guard above returns first.
        /// </summary>
        public void GoBack()
        {
            if (!IsGoBackVisible)
            {
                return;
            }

            switch (SelectedIndex)
            {
                case 0:
                    {
                        if (_previousIndex == 1)
                        {
                            ShowHistoryLoginContainer();
                            break;
                        }

                        if (_previousIndex == 2)
                        {
                            ShowSignUpContainer();
                            break;
                        }

                        break;
                    }

                case 1:
                case 2:
                    break;
                case 3:
                case 6:
                    {
                        ShowSignUpContainer();
                        break;
                    }

                case 4:
                case 5:
                    {
                        ShowHistoryLoginContainer();
                        break;
                    }
            }
        }

        /// <summary>
        /// Applies the chosen language and rebuilds the page so every resource string is read
        /// again. It needs the item, the host and CurrentFrame.
        /// </summary>
        private void UpdateUiLanguage(UiLanguageItem uiLanguage)
        {
            if (uiLanguage == null
                || _host == null
                || CurrentFrame == null)
            {
                return;
            }

            // The first language code of the item is used, with "en" when the item lists none.
            var currentLanguage = uiLanguage.LanguageCodes.FirstOrDefault();
            if (string.IsNullOrEmpty(currentLanguage))
            {
                currentLanguage = "en";
            }

            ApplicationManager2.DisplayLanguage = currentLanguage;

            ApplicationLanguages.PrimaryLanguageOverride = currentLanguage;
            // Both resource contexts are reset so later lookups use the new
            // PrimaryLanguageOverride instead of cached values.
            ResourceContext.GetForCurrentView().Reset();
            ResourceContext.GetForViewIndependentUse().Reset();

            // Reload
            var signInNavigationParam = new SignInNavigationParam
            {
                Callback = Callback,
                Tcs = Tcs,
                CurrentFrame = CurrentFrame,
                DisplayIndex = SelectedIndex
            };
            // Passes the current panel as DisplayIndex so the reloaded page opens on the same
            // panel. For panels 4 and 5, this runs PrepareContinueSignIn again.
            CurrentFrame.Navigate(_host.GetType(), signInNavigationParam, new EntranceNavigationTransitionInfo());
            // Clearing the back stack keeps Back from returning to the page in the old language.
            CurrentFrame.BackStack.Clear();
        }

        /// <summary>
        /// Opens the terms link in the default handler, only when InitUserAgreement or its
        /// background check has set it.
        /// </summary>
        public async void ViewUserUrl()
        {
            if (!string.IsNullOrEmpty(UserUrl))
            {
                await Launcher.LaunchUriAsync(new Uri(UserUrl));
            }
        }

        public async void ViewPrivacyUrl()
        {
            if (!string.IsNullOrEmpty(PrivacyUrl))
            {
                await Launcher.LaunchUriAsync(new Uri(PrivacyUrl));
            }
        }

        /// <summary>
        /// Needs setup to have succeeded and the saved user to sign in; that sign-in also ends the
        /// flow through FireCallback. The user-center page is then opened with the app token in its
        /// query.
        /// </summary>
        public async void ViewUserProfile()
        {
            if (!ApplicationManager2.SetupCompletedSuccessfully)
            {
                return;
            }

            if (!await PrepareContinueSignIn(true))
            {
                return;
            }

            var uri = $"https://api.gamesdk.example/uc/index?token={ApplicationManager2.AppInfo.Token.Id}";
            if (string.IsNullOrEmpty(uri))
            {
                return;
            }

            await Launcher.LaunchUriAsync(new Uri(uri));
        }

        /// <summary>
        /// Opens the password-reset page without any sign-in, and tracks the click with the
        /// lower-cased address.
        /// </summary>
        public async void ViewForgotPassword()
        {
            var uri = "https://api.gamesdk.example/sso/forgetpwd";
            TrackEventManager.TrackEvent("press_forgot_pwd_btn", uri.ToLower());
            await Launcher.LaunchUriAsync(new Uri(uri));
        }

        /// <summary>
        /// IsLoading is both the indicator and the busy guard checked by SignIn,
        /// PrepareContinueSignIn, SignUp and GuestLogin.
        /// </summary>
        private void ShowLoading()
        {
            IsLoading = true;
        }

        private void HideLoading()
        {
            IsLoading = false;
        }

        /// <summary>
        /// Item-click handler for the provider list. Non-provider items and clicks before setup
        /// succeeds are ignored. A mobile provider opens panel 6 on this page; every other provider
        /// goes to the third-party login page.
        /// </summary>
        public void ThirdLoginItemClick(object sender, ItemClickEventArgs e)
        {
            if (!(e.ClickedItem is ThirdLoginItem thirdLoginInfo))
            {
                return;
            }

            if (!ApplicationManager2.SetupCompletedSuccessfully)
            {
                return;
            }

            if (thirdLoginInfo.IsMobileProvider)
            {
                ShowMobileSignInContainer();
                return;
            }

            NavigateToThirdPartyLogin(thirdLoginInfo);
        }

        private async void NavigateToThirdPartyLogin(ThirdLoginItem thirdLoginInfo)
        {
            var id = thirdLoginInfo.Id;
            // A width or height of 0 falls back to a 750 by 450 window.
            var width = thirdLoginInfo.Width == 0 ? 750 : thirdLoginInfo.Width;
            var height = thirdLoginInfo.Height == 0 ? 450 : thirdLoginInfo.Height;

            // An Id with exactly one underscore keeps only the part before it, for example "abc_2"
            // becomes "abc". Ids with no underscore or with several are used as they are.
            var idParts = thirdLoginInfo.Id.Split('_');
            if (idParts.Length == 2)
            {
                id = idParts[0];
            }

            TrackEventManager.TrackEvent("press_third_login_btn", id);

            var uri = $"https://api.gamesdk.example/thirdlogin/index?flag=1&tag={id}&token={ApplicationManager2.AppInfo.Token.Id}";
            // Without a frame the click is only tracked and nothing opens. With one, Callback and
            // Tcs are passed on so the third-party page finishes the same flow.
            if (CurrentFrame != null)
            {
                TrackEventManager.TrackEvent("third_login_start");
                var param = new ThirdLoginNavigationParam
                {
                    Callback = Callback,
                    Tcs = Tcs,
                    CurrentFrame = CurrentFrame,
                    Url = uri,
                    Height = height,
                    Width = width
                };
                CurrentFrame.Navigate(typeof(ThirdLoginPage), param, new EntranceNavigationTransitionInfo());
            }
        }

        #endregion
    }
}
