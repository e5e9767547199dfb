namespace SeldaLor.Models
{
    /// <summary>
    /// What a game asks to share: the text, the link and the picture.
    /// </summary>
    public sealed class SharingCommand2
    {
        public string Title { get; set; }

        public string Content { get; set; }

        public string LinkUrl { get; set; }

        public string ImageUrl { get; set; }
    }
}
