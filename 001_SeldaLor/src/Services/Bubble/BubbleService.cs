namespace SeldaLor.Services.Bubble
{
    internal static class BubbleService
    {
    }
    internal static class BubbleSignalEventsHandler
    {
    }
}
