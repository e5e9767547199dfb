namespace SeldaLor.Models
{
    public enum AdType
    {
    }
    internal enum AdType2
    {
    }
    internal enum AdType3
    {
    }
    internal enum AdEventType
    {
    }
}
