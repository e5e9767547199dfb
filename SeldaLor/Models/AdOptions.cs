using Windows.UI.Xaml;

namespace SeldaLor.Models
{
    /// <summary>
    /// The size of a Google game ad.
    /// </summary>
    internal sealed class AdOptions
    {
        public double Width { get; set; }

        public double Height { get; set; }
    }

    /// <summary>
    /// The size and place of a Google content ad.
    /// </summary>
    internal sealed class AdContentOptions
    {
        public double Width { get; set; }

        public double Height { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public VerticalAlignment VerticalAlignment { get; set; }
    }
}
