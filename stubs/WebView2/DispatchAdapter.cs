/*
 * Stand-in for the generated WebView2 WinRT adapter that makes a Windows Runtime object callable
 * from a page's script. With no script host here, WrapObject hands the object on unchanged.
 */
namespace WinRTAdapter
{
    public sealed class DispatchAdapter
    {
        public object WrapObject(object winrtObject, DispatchAdapter adapter)
        {
            return winrtObject;
        }
    }
}
