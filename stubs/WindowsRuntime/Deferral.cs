/*
 * Stand-in for the Windows Runtime's Windows.Foundation.Deferral, built where no Windows Runtime
 * is present. Completing it runs the completion handler given to the constructor, once.
 */
namespace Windows.Foundation
{
    public sealed class Deferral : global::System.IDisposable
    {
        private global::Windows.Foundation.DeferralCompletedHandler _handler;

        public Deferral(global::Windows.Foundation.DeferralCompletedHandler handler)
        {
            _handler = handler;
        }

        public void Complete()
        {
            global::System.Threading.Interlocked.Exchange(ref _handler, null)?.Invoke();
        }

        public void Dispose()
        {
        }
    }
}
