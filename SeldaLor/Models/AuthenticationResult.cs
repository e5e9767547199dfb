namespace SeldaLor.Models
{
    /// <summary>
    /// The player token the platform issues for a signed-in player.
    /// </summary>
    internal sealed class AuthenticationResult
    {
        public string AccessToken { get; set; }
    }
}
