/*
 * Lets a caller ask its host for data or send it a command, turning each request into a Windows
 * Runtime event and blocking until a handler finishes. MgExchange and MgCommand call a private
 * async helper and wait on its task. The helper returns an empty string when no handler is
 * registered. Otherwise it builds an args object carrying the request and a Deferral, raises the
 * event, and awaits a TaskCompletionSource that the deferral's completion callback sets. The reply
 * is read from args.Result once that completion happens.
 */
namespace SeldaLor.Bridge
{
    /// <summary>
    /// Per-request payload for the exchange event: InvokeMessageExchange sets Method, Param and
    /// Deferral on it, and reads Result back after the deferral completes.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.VersionAttribute(16777216)]
    [global::Windows.Foundation.Metadata.ActivatableAttribute(16777216)]
    public sealed class HostBridgeExchangeArgs : global::SeldaLor.Bridge.IHostBridgeExchangeArgsClass
    {
        public string Method { get; set; }
        public string Param { get; set; }
        public string Result { get; set; }
        public global::Windows.Foundation.Deferral Deferral { get; set; }
    }

    /// <summary>
    /// Per-request payload for the command event: InvokeCommand sets CommandJson and Deferral on
    /// it, and reads Result back after the deferral completes.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.VersionAttribute(16777216)]
    [global::Windows.Foundation.Metadata.ActivatableAttribute(16777216)]
    public sealed class HostBridgeCommandArgs : global::SeldaLor.Bridge.IHostBridgeCommandArgsClass
    {
        public string CommandJson { get; set; }
        public string Result { get; set; }
        public global::Windows.Foundation.Deferral Deferral { get; set; }
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.VersionAttribute(16777216)]
    [global::Windows.Foundation.Metadata.ActivatableAttribute(16777216)]
    internal sealed class HostBridgeRuntime : global::SeldaLor.Bridge.IHostBridgeClass
    {
        /// <summary>
        /// Stays null until the first add, remove or invoke, because
        /// GetOrCreateEventRegistrationTokenTable fills it in through the ref on first use.
        /// </summary>
        private global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::System.EventHandler<global::SeldaLor.Bridge.HostBridgeExchangeArgs>> _MessageExchange;
        private global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::System.EventHandler<global::SeldaLor.Bridge.HostBridgeCommandArgs>> _Command;
        /// <summary>
        /// The returned token is the only handle remove_MessageExchange accepts, so a subscriber
        /// must keep it in order to unsubscribe.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        public global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationToken add_MessageExchange(global::System.EventHandler<global::SeldaLor.Bridge.HostBridgeExchangeArgs> value)
         => global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::System.EventHandler<global::SeldaLor.Bridge.HostBridgeExchangeArgs>>.GetOrCreateEventRegistrationTokenTable(ref _MessageExchange).AddEventHandler(value);
        [global::System.Runtime.CompilerServices.SpecialName]
        public void remove_MessageExchange(global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationToken value)
         => global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::System.EventHandler<global::SeldaLor.Bridge.HostBridgeExchangeArgs>>.GetOrCreateEventRegistrationTokenTable(ref _MessageExchange).RemoveEventHandler(value);
        [global::System.Runtime.CompilerServices.SpecialName]
        public global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationToken add_Command(global::System.EventHandler<global::SeldaLor.Bridge.HostBridgeCommandArgs> value)
         => global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::System.EventHandler<global::SeldaLor.Bridge.HostBridgeCommandArgs>>.GetOrCreateEventRegistrationTokenTable(ref _Command).AddEventHandler(value);
        [global::System.Runtime.CompilerServices.SpecialName]
        public void remove_Command(global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationToken value)
         => global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::System.EventHandler<global::SeldaLor.Bridge.HostBridgeCommandArgs>>.GetOrCreateEventRegistrationTokenTable(ref _Command).RemoveEventHandler(value);
        /// <summary>
        /// Blocks the calling thread until a handler completes the deferral; a fault inside the
        /// task comes out of Wait as an AggregateException.
        /// </summary>
        public string MgExchange(global::System.String method, global::System.String param)
        {
            var t = InvokeMessageExchange(method, param);
            t.Wait();
            return t.Result;
        }
        /// <summary>
        /// Sends string.Empty as the parameter, so MgExchange("x") behaves exactly like
        /// MgExchange("x", "").
        /// </summary>
        public string MgExchange(global::System.String method)
            => MgExchange(method, string.Empty);
        private async global::System.Threading.Tasks.Task<global::System.String> InvokeMessageExchange(global::System.String method, global::System.String param)
        {
            // With no subscribers the invocation list is null, so the call returns an empty string
            // without creating args or a deferral.
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::System.EventHandler<global::SeldaLor.Bridge.HostBridgeExchangeArgs>>.GetOrCreateEventRegistrationTokenTable(ref _MessageExchange).InvocationList is null)
            {
                return global::System.String.Empty;
            }
            var tcs = new global::System.Threading.Tasks.TaskCompletionSource<global::System.String>();
            // The completion callback only releases the await below; the string.Empty it stores is
            // never returned, because the reply is taken from args.Result.
            using (var deferral = new global::Windows.Foundation.Deferral(() => { tcs.SetResult(string.Empty); }))
            {
                var args = new global::SeldaLor.Bridge.HostBridgeExchangeArgs();
                args.Method = method;
                args.Param = param;
                args.Deferral = deferral;
                // Runs every subscribed handler synchronously on this thread; a handler may finish
                // its work later and call Complete on the deferral at that point.
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::System.EventHandler<global::SeldaLor.Bridge.HostBridgeExchangeArgs>>.GetOrCreateEventRegistrationTokenTable(ref _MessageExchange).InvocationList(this, args);
                // Resumes only after the deferral's completion callback has set the task, whether
                // that happened inside the handler or later; not on the caller's context, which
                // MgExchange blocks while it waits.
                await tcs.Task.ConfigureAwait(false);
                // A handler must assign Result before completing the deferral, because Result is
                // read immediately after the await ends.
                return args.Result;
            }
        }
        /// <summary>
        /// Same blocking pattern as MgExchange: the caller waits until the command handler
        /// completes the deferral, then gets args.Result.
        /// </summary>
        public string MgCommand(global::System.String commandJson)
        {
            var t = InvokeCommand(commandJson);
            t.Wait();
            return t.Result;
        }
        private async global::System.Threading.Tasks.Task<global::System.String> InvokeCommand(global::System.String commandJson)
        {
            // If nothing subscribes to Command, the command JSON goes nowhere and the caller
            // receives an empty string.
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::System.EventHandler<global::SeldaLor.Bridge.HostBridgeCommandArgs>>.GetOrCreateEventRegistrationTokenTable(ref _Command).InvocationList is null)
            {
                return global::System.String.Empty;
            }
            var tcs = new global::System.Threading.Tasks.TaskCompletionSource<global::System.String>();
            // As in the exchange path, completing the deferral only unblocks the await, and the
            // reply string comes from args.Result.
            using (var deferral = new global::Windows.Foundation.Deferral(() => { tcs.SetResult(string.Empty); }))
            {
                var args = new global::SeldaLor.Bridge.HostBridgeCommandArgs();
                args.CommandJson = commandJson;
                args.Deferral = deferral;
                // The JSON is passed to the handlers unchanged; this method neither parses nor
                // checks it.
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::System.EventHandler<global::SeldaLor.Bridge.HostBridgeCommandArgs>>.GetOrCreateEventRegistrationTokenTable(ref _Command).InvocationList(this, args);
                await tcs.Task.ConfigureAwait(false);
                return args.Result;
            }
        }
    }
}
