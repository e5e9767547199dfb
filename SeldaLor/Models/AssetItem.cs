/*
 * An asset the player owns, as the server lists it: its order key and the goods bought. Two items
 * with the same order key are the same asset, so a refreshed list can be compared with an older one.
 */
namespace SeldaLor.Models
{
    public sealed class AssetItem
    {
        public string Id { get; set; }

        public DigitalGoods DigitalGoods { get; set; }

        public override bool Equals(object obj) => obj is AssetItem other && other.Id == Id;

        public override int GetHashCode() => Id?.GetHashCode() ?? 0;
    }

    public sealed class DigitalGoods
    {
        public double Price { get; set; }
    }
}
