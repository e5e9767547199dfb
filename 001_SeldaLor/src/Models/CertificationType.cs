namespace SeldaLor.Models
{
    public enum CertificationType
    {
    }
}
