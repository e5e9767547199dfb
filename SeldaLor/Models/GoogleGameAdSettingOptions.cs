namespace SeldaLor.Models
{
    /// <summary>
    /// The size a game asks for its Google game ad; zero for both fills the window.
    /// </summary>
    public sealed class GoogleGameAdSettingOptions : IAdSettingOptions
    {
        public double Width { get; set; }

        public double Height { get; set; }
    }
}
