/*
 * Starts an HTML5 game from a URI through H5GameService and forwards navigation-completed
 * subscriptions to H5GameEventsHandler.
 */
using System;

namespace SeldaLor
{
    public sealed class H5GameManager
    {
        public static void Start(string uri)
        {
            // Only null is rejected; an empty string passes through.
            if (uri == null) throw new ArgumentNullException(nameof(uri));

            Services.H5Game.H5GameService.Start(uri);
        }

        public static event EventHandler<int> NavigationCompletedEvent
        {
            add { Services.H5Game.H5GameEventsHandler.NavigationCompletedEvent += value; }
            remove { Services.H5Game.H5GameEventsHandler.NavigationCompletedEvent -= value; }
        }
    }
}
