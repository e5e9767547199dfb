/*
 * The server's reply to the init request, read from XML by InitializationService and kept as
 * ApplicationManager2.AppInfo: the app token, the user, the assets and the switches of the app's
 * features.
 */
using System.Xml.Serialization;

namespace SeldaLor.Models
{
    [XmlRoot("App")]
    public sealed class AppInitResponse
    {
        public Token Token { get; set; }

        [XmlElement("User")]
        public UserInfo UserInfo { get; set; }

        [XmlArrayItem("Asset")]
        public AssetItem[] Assets { get; set; }

        public AppConfig Config { get; set; }

        public ClientInfo Client { get; set; }

        public Payment Payment { get; set; }

        public Privacy Privacy { get; set; }

        public string GoogleAdUri { get; set; }

        public bool DisplayCustomerCenter { get; set; }

        /// <summary>
        /// The level below which a purchase goes straight to the store; zero turns the gate off.
        /// </summary>
        public int PlayerLevel { get; set; }

        /// <summary>
        /// Filled by InitLanguage from the login providers the server names, not by the init reply.
        /// </summary>
        [XmlIgnore]
        public ThirdLoginItem[] ThirdLoginList { get; set; }
    }

    public sealed class AppConfig
    {
        public ShareConfig Share { get; set; }

        public WebViewConfig WebViewConfig { get; set; }

        public AntiAddictionConfig AntiAddiction { get; set; }

        public AppsFlyerConfig AppsFlyerConfig { get; set; }

        public KochavaConfig KochavaConfig { get; set; }
    }

    public sealed class ShareConfig
    {
        public bool Open { get; set; }

        [XmlArrayItem("Provider")]
        public string[] Providers { get; set; }
    }

    public sealed class AntiAddictionConfig
    {
        public bool Open { get; set; }
    }

    public sealed class AppsFlyerConfig
    {
        public bool Open { get; set; }

        public string AppId { get; set; }

        public string DevKey { get; set; }
    }

    public sealed class KochavaConfig
    {
        public bool Open { get; set; }

        public string AppId { get; set; }

        public string ApiKey { get; set; }

        public string SecretKey { get; set; }
    }

    public sealed class ClientInfo
    {
        public string Ip { get; set; }

        public string Utc { get; set; }

        public string UserAgent { get; set; }
    }
}
