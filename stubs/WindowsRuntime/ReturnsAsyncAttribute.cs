/*
 * Stand-in for the Windows Runtime marker that modern .NET no longer ships: on a method's return
 * value it tells the metadata writer that the Task is exposed to Windows Runtime callers as an
 * async operation. It carries no behaviour.
 */
namespace System.Runtime.InteropServices.WindowsRuntime
{
    [AttributeUsage(AttributeTargets.ReturnValue | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
    internal sealed class ReturnsAsyncAttribute : Attribute
    {
    }
}
