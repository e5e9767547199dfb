/*
 * Builds the phone sign-in country list from fixed "code dialing-code" strings. Only Country
 * raises change notices, so a localized name can be filled in after the list is built.
 */
using System.Collections.Generic;
using System.Linq;
using SeldaLor.Models.Core;

namespace SeldaLor.Models
{
    /// <summary>
    /// A country of the phone sign-in list: its two-letter code, localized name and dialing code.
    /// </summary>
    internal sealed class CountryCodeInfo : NotifyBase
    {
        private string _country;

        public string Code { get; set; }

        public string Country
        {
            get => _country;
            set => SetProperty(ref _country, value);
        }

        public string TelAreaCode { get; set; }
    }

    internal static class CountryCodeConfig
    {
        private static readonly string[] Countries =
        {
            "CN 86", "HK 852", "MO 853", "TW 886", "JP 81", "KR 82", "SG 65", "MY 60", "TH 66", "VN 84",
            "PH 63", "ID 62", "IN 91", "AU 61", "NZ 64", "US 1", "CA 1", "GB 44", "DE 49", "FR 33",
            "IT 39", "ES 34", "RU 7", "BR 55",
        };

        /// <summary>
        /// Splitting on the space gives the two codes: "HK 852" yields Code "HK" and TelAreaCode
        /// "852", with Country left null. Each read of this property builds new objects.
        /// </summary>
        public static IEnumerable<CountryCodeInfo> DefaultCountryCodeList =>
            Countries.Select(c => c.Split(' ')).Select(c => new CountryCodeInfo { Code = c[0], TelAreaCode = c[1] });
    }
}
