/*
 * Public facade for the floating bubble. ShowBubble forwards to BubbleService. The three events
 * use custom add and remove accessors that attach handlers directly to BubbleSignalEventsHandler,
 * so this class keeps no subscriber list of its own.
 */
using System;
using Windows.Foundation;

namespace SeldaLor
{
    public sealed class BubbleManager
    {
        public static void ShowBubble()
        {
            Services.Bubble.BubbleService.ShowBubble();
        }

        internal static void FireBubbleOpenCloseEvent(bool isOpen)
        {
            Services.Bubble.BubbleSignalEventsHandler.OnBubbleOpenCloseEvent?.Invoke(null, isOpen);
        }

        /// <summary>
        /// Removal happens on the underlying event, so unsubscribing needs the same delegate
        /// instance that was added.
        /// </summary>
        public static event EventHandler<string> BubbleIntegralWallRewardsChanged
        {
            add { Services.Bubble.BubbleSignalEventsHandler.OnBubbleIntegralWallRewardsChanged += value; }
            remove { Services.Bubble.BubbleSignalEventsHandler.OnBubbleIntegralWallRewardsChanged -= value; }
        }

        public static event EventHandler<string> BubbleIntegralWallFirePwChangeEvents
        {
            add { Services.Bubble.BubbleSignalEventsHandler.OnBubbleIntegralWallFirePwChangeEvents += value; }
            remove { Services.Bubble.BubbleSignalEventsHandler.OnBubbleIntegralWallFirePwChangeEvents -= value; }
        }

        public static event EventHandler<bool> BubbleOpenCloseEvent
        {
            add { Services.Bubble.BubbleSignalEventsHandler.OnBubbleOpenCloseEvent += value; }
            remove { Services.Bubble.BubbleSignalEventsHandler.OnBubbleOpenCloseEvent -= value; }
        }
    }
}
