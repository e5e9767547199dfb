/*
 * A third-party login provider shown on the sign-in page, built by InitLanguage from the server's
 * list. A zero Width or Height lets the sign-in page use its own default size.
 */
namespace SeldaLor.Models
{
    public sealed class ThirdLoginItem
    {
        public string Id { get; set; }

        public bool IsMobileProvider { get; set; }

        public string Icon { get; set; }

        /// <summary>
        /// The provider's mark as path data, which the sign-up panel draws instead of the icon.
        /// </summary>
        public string Path { get; set; }

        public bool IsUsed { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
