// Stands in for MiniJSON (the single-file JSON parser): a working Json.Deserialize on System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
    /// <summary>
    /// Parses JSON text into the plain objects its callers cast to: objects become
    /// Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, whole numbers long, other numbers
    /// double, and true/false bool.
    /// </summary>
    public static class Json
    {
        /// <summary>
        /// Null text or text that is not JSON gives null.
        /// </summary>
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }

            try
            {
                using (var document = JsonDocument.Parse(json))
                {
                    return ToObject(document.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (var property in element.EnumerateObject())
                    {
                        dictionary[property.Name] = ToObject(property.Value);
                    }
                    return dictionary;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var item in element.EnumerateArray())
                    {
                        list.Add(ToObject(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long whole;
                    if (element.TryGetInt64(out whole))
                    {
                        return whole;
                    }
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
