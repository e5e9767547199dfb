using System.Collections.Generic;

namespace SeldaLor.Models
{
    /// <summary>
    /// A display language the sign-in page offers, with the language codes it stands for.
    /// </summary>
    internal sealed class UiLanguageItem
    {
        public string LanguageName { get; set; }

        public IList<string> LanguageCodes { get; set; }
    }
}
