/*
 * Declares the public Windows Runtime surface of the bridge, an activatable sealed HostBridge
 * class. Its methods hand each call to a HostBridgeRuntime, which raises the MessageExchange and
 * Command events that its subscribers handle. It also declares IHostBridgeClass, the interface that HostBridge implements and that
 * ExclusiveTo limits to HostBridge alone.
 */
namespace SeldaLor.Bridge
{
    [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.VersionAttribute(16777216)]
    [global::Windows.Foundation.Metadata.ActivatableAttribute(16777216)]
    public sealed class HostBridge : global::SeldaLor.Bridge.IHostBridgeClass, global::Windows.Foundation.IStringable
    {
        /// <summary>
        /// The public constructor lets Windows Runtime clients create the bridge directly, in line
        /// with the ActivatableAttribute above.
        /// </summary>
        public HostBridge()
        {
        }
        private readonly global::SeldaLor.Bridge.HostBridgeRuntime _runtime = new global::SeldaLor.Bridge.HostBridgeRuntime();
        private readonly global::System.Collections.Generic.List<global::System.Tuple<global::System.Delegate, global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationToken>> _tokens = new global::System.Collections.Generic.List<global::System.Tuple<global::System.Delegate, global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationToken>>();
        public event global::System.EventHandler<global::SeldaLor.Bridge.HostBridgeExchangeArgs> MessageExchange
        {
            add { lock (_tokens) _tokens.Add(global::System.Tuple.Create((global::System.Delegate)value, _runtime.add_MessageExchange(value))); }
            remove { var token = TakeToken(value); if (token.HasValue) _runtime.remove_MessageExchange(token.Value); }
        }
        public event global::System.EventHandler<global::SeldaLor.Bridge.HostBridgeCommandArgs> Command
        {
            add { lock (_tokens) _tokens.Add(global::System.Tuple.Create((global::System.Delegate)value, _runtime.add_Command(value))); }
            remove { var token = TakeToken(value); if (token.HasValue) _runtime.remove_Command(token.Value); }
        }
        private global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationToken? TakeToken(global::System.Delegate handler)
        {
            lock (_tokens)
            {
                var i = _tokens.FindLastIndex(t => t.Item1 == handler);
                if (i < 0)
                {
                    return null;
                }
                var token = _tokens[i].Item2;
                _tokens.RemoveAt(i);
                return token;
            }
        }
        public string MgCommand([global::System.Runtime.InteropServices.InAttribute]string commandJson)
            => _runtime.MgCommand(commandJson);
        /// <summary>
        /// Windows Runtime metadata needs a distinct name for each overload, so these two are
        /// exposed as MgExchange1 and MgExchange2 while C# callers still see MgExchange.
        /// </summary>
        [global::Windows.Foundation.Metadata.OverloadAttribute("MgExchange1")]
        public string MgExchange([global::System.Runtime.InteropServices.InAttribute]string method)
            => _runtime.MgExchange(method);
        [global::Windows.Foundation.Metadata.OverloadAttribute("MgExchange2")]
        public string MgExchange([global::System.Runtime.InteropServices.InAttribute]string method, [global::System.Runtime.InteropServices.InAttribute]string param)
            => _runtime.MgExchange(method, param);

        // Explicit Windows.Foundation.IStringable impl
        string global::Windows.Foundation.IStringable.ToString()
            => nameof(HostBridge);
    }
}
namespace SeldaLor.Bridge
{
    /// <summary>
    /// The Guid is the interface identity that callers compiled against this contract bind to, so
    /// changing it breaks those callers.
    /// </summary>
    [global::Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(global::SeldaLor.Bridge.HostBridge))]
    [global::Windows.Foundation.Metadata.VersionAttribute(16777216)]
    [global::Windows.Foundation.Metadata.GuidAttribute(0x3AC69E26, 0x7E9C, 0x559C, 0x69, 0xA4, 0x2F, 0x6A, 0xFD, 0x3F, 0x44, 0x53)]
    internal interface IHostBridgeClass
    {
        /// <summary>
        /// Same signature as HostBridge.MgCommand: one JSON string in, one string reply out.
        /// </summary>
        string MgCommand([global::System.Runtime.InteropServices.InAttribute]string commandJson);
        [global::Windows.Foundation.Metadata.OverloadAttribute("MgExchange1")]
        string MgExchange([global::System.Runtime.InteropServices.InAttribute]string method);
        [global::Windows.Foundation.Metadata.OverloadAttribute("MgExchange2")]
        string MgExchange([global::System.Runtime.InteropServices.InAttribute]string method, [global::System.Runtime.InteropServices.InAttribute]string param);
    }
}
namespace SeldaLor.Bridge
{
    [global::Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(global::SeldaLor.Bridge.HostBridgeExchangeArgs))]
    [global::Windows.Foundation.Metadata.VersionAttribute(16777216)]
    internal interface IHostBridgeExchangeArgsClass
    {
        string Method { get; set; }
        string Param { get; set; }
        string Result { get; set; }
        global::Windows.Foundation.Deferral Deferral { get; set; }
    }

    [global::Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(global::SeldaLor.Bridge.HostBridgeCommandArgs))]
    [global::Windows.Foundation.Metadata.VersionAttribute(16777216)]
    internal interface IHostBridgeCommandArgsClass
    {
        string CommandJson { get; set; }
        string Result { get; set; }
        global::Windows.Foundation.Deferral Deferral { get; set; }
    }
}
