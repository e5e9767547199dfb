/*
 * Hashes used to sign requests.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace SeldaLor.Utilities
{
    internal static class SecurityHelper
    {
        /// <summary>
        /// The MD5 of the UTF-8 bytes of text, as 32 lower-case hex digits.
        /// </summary>
        public static string Md5(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty))).ToLowerInvariant();
        }

        /// <summary>
        /// The HMAC-SHA256 of text under key, as lower-case hex digits.
        /// </summary>
        public static string HmacSha256(string key, string text)
        {
            return Convert.ToHexString(HMACSHA256.HashData(Encoding.UTF8.GetBytes(key ?? string.Empty), Encoding.UTF8.GetBytes(text ?? string.Empty))).ToLowerInvariant();
        }
    }
}
