using System.Text.RegularExpressions;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// The input rules of the sign-in and sign-up forms.
    /// </summary>
    internal static class StringHelper
    {
        /// <summary>
        /// 4 to 20 letters, digits or underscores, starting with a letter.
        /// </summary>
        public static bool IsValidAccount(string account)
        {
            return !string.IsNullOrEmpty(account) && Regex.IsMatch(account, "^[A-Za-z][A-Za-z0-9_]{3,19}$");
        }

        /// <summary>
        /// 6 to 20 visible ASCII characters.
        /// </summary>
        public static bool IsValidPassword(string password)
        {
            return !string.IsNullOrEmpty(password) && Regex.IsMatch(password, "^[\\x21-\\x7E]{6,20}$");
        }

        public static bool IsEmail(string email)
        {
            return !string.IsNullOrEmpty(email) && Regex.IsMatch(email, "^[^@\\s]+@[^@\\s]+\\.[^@\\s]+$");
        }
    }
}
