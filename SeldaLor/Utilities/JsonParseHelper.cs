/*
 * Wraps System.Text.Json and DataContractJsonSerializer so that callers get a bool and an out
 * value instead of an exception. A null or empty input, a parse error of the serializer's own
 * exception type, or a null result gives false, with the value left at its default. The
 * System.Text.Json overload and Serialize share Options.
 */
using System.Text.Json;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// JSON reading and writing that reports failure instead of throwing.
    /// </summary>
    internal static class JsonParseHelper
    {
        /// <summary>
        /// Property names match regardless of case, and numbers may arrive as JSON strings, so
        /// {"count":"5"} fills an int Count with 5.
        /// </summary>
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
                // For a reference type, the JSON text null parses without error but gives null, so
                // "null" returns false.
                return value != null;
            }
            catch (JsonException)
            {
                return false;
            }
        }

        public static bool Deserialize<T>(string json, System.Runtime.Serialization.Json.DataContractJsonSerializerSettings settings, out T value)
        {
            value = default;
            if (string.IsNullOrEmpty(json))
            {
                return false;
            }

            try
            {
                using var stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(json));
                value = (T)new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(T), settings).ReadObject(stream);
                return value != null;
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                return false;
            }
        }

        public static bool Serialize(object value, out string json)
        {
            try
            {
                // Serializing by the runtime type writes the members of a derived object that the
                // declared type would leave out; a null value gives the text null.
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
