namespace SeldaLor.Utilities
{
    internal static class JsonParseHelper
    {
    }
}
