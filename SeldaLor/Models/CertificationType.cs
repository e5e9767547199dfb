namespace SeldaLor.Models
{
    /// <summary>
    /// The kind of identity card a player certifies with.
    /// </summary>
    public enum CertificationType
    {
        IdCard,
    }
}
