namespace SeldaLor.Models
{
    /// <summary>
    /// What every Kochava tracking request carries: the app's keys and this device's identity.
    /// </summary>
    internal sealed class TrackingInfo
    {
        public string AppGuid { get; set; }

        public string ApiKey { get; set; }

        public string SecretKey { get; set; }

        public string Ip { get; set; }

        public string UserAgent { get; set; }

        public string AppVersion { get; set; }

        public string AdvertisingId { get; set; }
    }
}
