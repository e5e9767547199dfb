namespace SeldaLor.Models
{
    /// <summary>
    /// The outcome of a third-party login that the login page reports through the bridge.
    /// </summary>
    internal sealed class LoginResult
    {
        public bool ReturnValue { get; set; }

        public string Id { get; set; }

        public string Account { get; set; }

        public string AccountFull { get; set; }

        public bool IsBindEmail { get; set; }

        public bool IsBindPhone { get; set; }

        public bool IsPasswordProtected { get; set; }

        public string Token { get; set; }
    }
}
