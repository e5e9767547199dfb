namespace SeldaLor.Models
{
    /// <summary>
    /// Tells the game whether a library window is open, so it stops or resumes taking input.
    /// </summary>
    public sealed class OpenCloseArgs
    {
        public bool IsOpen { get; set; }
    }
}
