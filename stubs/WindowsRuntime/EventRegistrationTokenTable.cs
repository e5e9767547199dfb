/*
 * Stand-in for the Windows Runtime event token types that modern .NET no longer ships
 * (System.Runtime.InteropServices.WindowsRuntime). A table keeps the handlers added to one event,
 * hands out a token per handler and combines them into the delegate that raises the event.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace System.Runtime.InteropServices.WindowsRuntime
{
    internal struct EventRegistrationToken
    {
        internal ulong Value;
    }

    internal sealed class EventRegistrationTokenTable<T> where T : class
    {
        private readonly List<KeyValuePair<ulong, T>> _handlers = new List<KeyValuePair<ulong, T>>();
        private ulong _lastToken;

        /// <summary>
        /// All handlers combined in the order they were added, or null when none is left.
        /// </summary>
        public T InvocationList { get; private set; }

        public static EventRegistrationTokenTable<T> GetOrCreateEventRegistrationTokenTable(ref EventRegistrationTokenTable<T> refEventTable)
        {
            Interlocked.CompareExchange(ref refEventTable, new EventRegistrationTokenTable<T>(), null);
            return refEventTable;
        }

        public EventRegistrationToken AddEventHandler(T handler)
        {
            if (handler == null)
            {
                return default;
            }
            lock (_handlers)
            {
                var token = new EventRegistrationToken { Value = ++_lastToken };
                _handlers.Add(new KeyValuePair<ulong, T>(token.Value, handler));
                Combine();
                return token;
            }
        }

        public void RemoveEventHandler(EventRegistrationToken token)
        {
            lock (_handlers)
            {
                _handlers.RemoveAll(h => h.Key == token.Value);
                Combine();
            }
        }

        private void Combine()
        {
            InvocationList = (T)(object)Delegate.Combine(_handlers.Select(h => (Delegate)(object)h.Value).ToArray());
        }
    }
}
