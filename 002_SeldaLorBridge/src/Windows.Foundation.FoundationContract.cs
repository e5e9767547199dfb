/*
 * Declares the public Windows Runtime surface of the bridge, an activatable sealed HostBridge
 * class. Its constructor, its methods and its IStringable.ToString are all extern, so they have no
 * body here. It also declares IHostBridgeClass, the interface that HostBridge implements and that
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
        /// The extern constructor lets Windows Runtime clients create the bridge directly, in line
        /// with the ActivatableAttribute above.
        /// </summary>
        public extern HostBridge();
        public extern string MgCommand([global::System.Runtime.InteropServices.InAttribute]string commandJson);
        /// <summary>
        /// Windows Runtime metadata needs a distinct name for each overload, so these two are
        /// exposed as MgExchange1 and MgExchange2 while C# callers still see MgExchange.
        /// </summary>
        [global::Windows.Foundation.Metadata.OverloadAttribute("MgExchange1")]
        public extern string MgExchange([global::System.Runtime.InteropServices.InAttribute]string method);
        [global::Windows.Foundation.Metadata.OverloadAttribute("MgExchange2")]
        public extern string MgExchange([global::System.Runtime.InteropServices.InAttribute]string method, [global::System.Runtime.InteropServices.InAttribute]string param);

        // Explicit Windows.Foundation.IStringable impl
        extern string global::Windows.Foundation.IStringable.ToString();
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
