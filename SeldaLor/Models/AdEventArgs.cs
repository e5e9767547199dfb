namespace SeldaLor.Models
{
    /// <summary>
    /// An event an ad page reports through the bridge.
    /// </summary>
    internal sealed class AdEventArgs
    {
        public AdEventType Method { get; set; }

        public string Param { get; set; }
    }
}
