namespace SeldaLor.Models
{
    /// <summary>
    /// What a game asks to buy: the goods key, its pass-through comment and callback id, and the
    /// player's level that decides between the store and the channel popup.
    /// </summary>
    public sealed class PayCommand
    {
        public string GoodsKey { get; set; }

        public string Comment { get; set; }

        public string CallbackId { get; set; }

        public bool IsOnlyMsPay { get; set; }

        public int PlayerLevel { get; set; }
    }
}
