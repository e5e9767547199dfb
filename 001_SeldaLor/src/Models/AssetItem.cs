/*
 * An asset the player owns, as the server lists it: its order key and the goods bought.
 */
namespace SeldaLor.Models
{
    public sealed class AssetItem
    {
        public string Id { get; set; }

        public DigitalGoods DigitalGoods { get; set; }
    }

    public sealed class DigitalGoods
    {
        public double Price { get; set; }
    }
}
