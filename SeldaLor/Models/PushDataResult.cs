namespace SeldaLor.Models
{
    /// <summary>
    /// What a toast activation carried: another sender's payload, or the platform's own (Source)
    /// with the action the app should take.
    /// </summary>
    public sealed class PushDataResult
    {
        public PushPayload PushData { get; set; }

        public bool Source { get; set; }

        public string AppAction { get; set; }
    }

    /// <summary>
    /// A toast's argument as JSON: its sender ("mg" for the platform), the platform's action and
    /// the app's action.
    /// </summary>
    public sealed class PushPayload
    {
        public string Source { get; set; }

        public SdkActionInfo SdkAction { get; set; }

        public string AppAction { get; set; }
    }

    /// <summary>
    /// The platform's action: a click tracking URL, a URI to launch, and Close 1 to quit the app.
    /// </summary>
    public sealed class SdkActionInfo
    {
        public string ClickTrack { get; set; }

        public string Action { get; set; }

        public int Close { get; set; }
    }
}
