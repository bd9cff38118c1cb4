/*
 * Thin wrappers over Newtonsoft's JsonConvert that produce indented JSON. A null object serialises
 * to a null string, and null, empty or whitespace JSON deserialises to default(T) instead of being
 * parsed.
 */
using Newtonsoft.Json;

namespace Scaffold
{
    public static class Serialisation
    {
        public static string ToJson(object obj)
        {
            return obj == null ? null : JsonConvert.SerializeObject(obj, Formatting.Indented);
        }

        public static string ToJson(object obj, JsonSerializerSettings settings)
        {
            return obj == null ? null : JsonConvert.SerializeObject(obj, Formatting.Indented, settings);
        }

        public static T FromJson<T>(string json)
        {
            return string.IsNullOrWhiteSpace(json) ? default : JsonConvert.DeserializeObject<T>(json);
        }
    }
}
