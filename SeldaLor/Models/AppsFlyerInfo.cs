namespace SeldaLor.Models
{
    /// <summary>
    /// The install event sent to AppsFlyer: when, from where and from which device.
    /// </summary>
    internal sealed class AppsFlyerInfo
    {
        public string Timestamp { get; set; }

        public string Ip { get; set; }

        public string Lang { get; set; }

        public string Ua { get; set; }

        public string Os { get; set; }

        public string Type { get; set; }

        public string Counter { get; set; }

        public string Uid { get; set; }

        public string AdvertisingId { get; set; }

        public string Aie { get; set; }

        public string InstallDate { get; set; }

        public string Referrer { get; set; }
    }
}
