using System.Text.Json;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// JSON reading and writing that reports failure instead of throwing.
    /// </summary>
    internal static class JsonParseHelper
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString,
        };

        public static bool Deserialize<T>(string json, out T value)
        {
            value = default;
            if (string.IsNullOrEmpty(json))
            {
                return false;
            }

            try
            {
                value = JsonSerializer.Deserialize<T>(json, Options);
                return value != null;
            }
            catch (JsonException)
            {
                return false;
            }
        }

        public static bool Serialize(object value, out string json)
        {
            try
            {
                json = JsonSerializer.Serialize(value, value?.GetType() ?? typeof(object), Options);
                return true;
            }
            catch (System.Exception)
            {
                json = null;
                return false;
            }
        }
    }
}
