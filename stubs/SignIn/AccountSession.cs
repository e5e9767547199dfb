/*
 * Stand-in for the platform's sign-in service, which can't be had. It keeps the accounts of this
 * process in memory: sign-up registers an account and password, sign-in checks them, and the
 * signed-in user is issued a fresh token. Verification codes are not sent anywhere; the code a
 * request issues is the one the binding or phone sign-in must present. A page that asks for the
 * player while nobody is signed in opens the library's sign-in page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SeldaLor.Controls.User;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;

namespace SeldaLor
{
    internal static class AccountSession
    {
        /// <summary>How many accounts the history list keeps.</summary>
        private const int MaxCacheUserCount = 5;

        private static readonly Dictionary<string, string> Passwords = new Dictionary<string, string>();
        private static readonly Dictionary<string, UserInfo> Users = new Dictionary<string, UserInfo>();
        private static readonly Dictionary<string, string> Codes = new Dictionary<string, string>();
        private static readonly Random Random = new Random();

        public static UserInfo UserInfo { get; set; }

        public static CacheUserData CacheUserData { get; } = new CacheUserData();

        public static bool IsSignedIn => UserInfo?.Token != null;

        public static Task Init()
        {
            UserInfo = null;
            return Task.CompletedTask;
        }

        public static void DetectType()
        {
            CacheUserData.User = UserInfo?.Id;
        }

        public static Task<bool> IsEnableNewCacheUserCount(string account)
        {
            return Task.FromResult(CacheUserData.ComboUsers.Any(u => u.Account == account) || CacheUserData.ComboUsers.Count < MaxCacheUserCount);
        }

        public static Task DeleteCacheUserAsync(string account)
        {
            CacheUserData.ComboUsers.RemoveAll(u => u.Account == account);
            return Task.CompletedTask;
        }

        public static Task<ApiResult> AllowRegisterAsync()
        {
            return Task.FromResult(new ApiResult());
        }

        public static Task<ApiResult> NormalSignUpAsync(string account, string password)
        {
            lock (Passwords)
            {
                if (Passwords.ContainsKey(account))
                {
                    return Task.FromResult(ErrorHandler.MakeErrorResult(603));
                }

                Passwords[account] = password;
                Users[account] = new UserInfo { Id = Guid.NewGuid().ToString("N"), Account = account, AccountFull = account };
            }

            return SignInAsync(account, password);
        }

        public static Task<ApiResult> SignInAsync(string account, string password)
        {
            lock (Passwords)
            {
                if (account == null || !Passwords.TryGetValue(account, out var stored) || stored != password)
                {
                    return Task.FromResult(ErrorHandler.MakeErrorResult(604));
                }

                return Task.FromResult(StartSession(Users[account], password));
            }
        }

        public static Task<ApiResult> SignOutAsync()
        {
            UserInfo = null;
            return Task.FromResult(new ApiResult());
        }

        /// <summary>
        /// A player who isn't signed in is shown the library's sign-in page, and its result answers.
        /// </summary>
        public static Task<ApiResult> AuthenticateAsync()
        {
            return IsSignedIn ? Task.FromResult(new ApiResult { Tag = UserInfo }) : SignInWindow.ShowAsync();
        }

        public static Task<ApiResult> QueryBindingAsync(string account)
        {
            lock (Passwords)
            {
                if (account == null || !Users.TryGetValue(account, out var user))
                {
                    return Task.FromResult(ErrorHandler.MakeErrorResult(604));
                }

                return Task.FromResult(new ApiResult { Tag = new BindingStatus { IsBindEmail = user.IsBindEmail, IsBindPhone = user.IsBindPhone } });
            }
        }

        public static Task<ApiResult> GetNewAccountAsync()
        {
            lock (Passwords)
            {
                string account;
                do
                {
                    account = "g" + Random.Next(10000000, 99999999);
                }
                while (Passwords.ContainsKey(account));

                return Task.FromResult(new ApiResult { Tag = new GuestAccountInfo { Account = account, Password = Guid.NewGuid().ToString("N").Substring(0, 10) } });
            }
        }

        public static Task<ApiResult> GetCodeAsync(string phone) => IssueCode(phone);

        public static Task<ApiResult> GetCodeInBindEmailAsync(string email) => IssueCode(email);

        public static Task<ApiResult> GetCodeInBindPhoneAsync(string phone) => IssueCode(phone);

        /// <summary>
        /// Signs in with the phone number as the account, registering it on first use.
        /// </summary>
        public static Task<ApiResult> PhoneSignUpAsync(string phone, string code)
        {
            lock (Passwords)
            {
                if (!TakeCode(phone, code))
                {
                    return Task.FromResult(ErrorHandler.MakeErrorResult(606));
                }

                if (!Users.TryGetValue(phone, out var user))
                {
                    user = Users[phone] = new UserInfo { Id = Guid.NewGuid().ToString("N"), Account = phone, AccountFull = phone, IsBindPhone = true };
                    Passwords[phone] = null;
                }

                return Task.FromResult(StartSession(user, null));
            }
        }

        public static Task<ApiResult> BindEmailAndSignInAsync(string email, string code)
        {
            return Bind(email, code, user => user.IsBindEmail = true);
        }

        public static Task<ApiResult> BindPhoneAndSignInAsync(string phone, string code)
        {
            return Bind(phone, code, user => user.IsBindPhone = true);
        }

        private static Task<ApiResult> Bind(string target, string code, Action<UserInfo> bind)
        {
            lock (Passwords)
            {
                if (UserInfo == null)
                {
                    return Task.FromResult(ErrorHandler.MakeErrorResult(401));
                }

                if (!TakeCode(target, code))
                {
                    return Task.FromResult(ErrorHandler.MakeErrorResult(606));
                }

                bind(UserInfo);
                return Task.FromResult(new ApiResult { Tag = UserInfo });
            }
        }

        private static Task<ApiResult> IssueCode(string target)
        {
            lock (Passwords)
            {
                Codes[target] = Random.Next(100000, 999999).ToString();
                return Task.FromResult(new ApiResult { Tag = Codes[target] });
            }
        }

        private static bool TakeCode(string target, string code)
        {
            return target != null && Codes.TryGetValue(target, out var issued) && issued == code && Codes.Remove(target);
        }

        private static ApiResult StartSession(UserInfo user, string password)
        {
            user.Token = Guid.NewGuid().ToString("N");
            user.IsAuthenticate = true;
            user.AccessToken = user.Token;
            user.LastAccessTokenCreationDate = DateTimeOffset.Now;
            UserInfo = user;
            CacheUserData.User = user.Id;
            CacheUserData.ComboUsers.RemoveAll(u => u.Account == user.Account);
            CacheUserData.ComboUsers.Insert(0, new HistoryUser { Account = user.Account, Password = password });
            return new ApiResult { Tag = user };
        }
    }
}
