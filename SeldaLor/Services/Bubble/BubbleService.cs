using System;
using SeldaLor.Controls.Bubble;

namespace SeldaLor.Services.Bubble
{
    /// <summary>
    /// Opens the bubble's service page; one overlay is kept and opened again on later calls.
    /// </summary>
    internal static class BubbleService
    {
        private static BubbleContent _content;

        public static void ShowBubble()
        {
            Utilities.DispatcherHelper.SafeInvoke(() =>
            {
                _content ??= new BubbleContent();
                _content.IsOpen = true;
            });
        }
    }

    /// <summary>
    /// The bubble's events that BubbleManager exposes to the game.
    /// </summary>
    internal static class BubbleSignalEventsHandler
    {
        public static EventHandler<string> OnBubbleIntegralWallRewardsChanged;

        public static EventHandler<string> OnBubbleIntegralWallFirePwChangeEvents;

        public static EventHandler<bool> OnBubbleOpenCloseEvent;
    }
}
