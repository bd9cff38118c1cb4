// Stand-in for the Unity engine, not the engine: Resources reading plain files from the Resources
// folder beside the program (src/Resources/ is copied there by the build).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>
        /// A ScriptableObject loads from "path.json", whose object holds its serialised fields by
        /// name (a field referring to another asset holds that asset's path; "m_Script" names the
        /// asset's class when the requested type is a base class); a TextAsset from the file with
        /// any other extension. Null when there is none.
        /// </summary>
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(folder))
            {
                return null;
            }
            var file = Directory.GetFiles(folder, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
            if (file == null)
            {
                return null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) && file.EndsWith(".json"))
            {
                var json = File.ReadAllText(file);
                var script = (string)Newtonsoft.Json.Linq.JObject.Parse(json)["m_Script"];
                var assetType = script == null ? type : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(script)).First(t => t != null);
                return ScriptableObject.CreateInstance(assetType, asset =>
                {
                    JsonConvert.PopulateObject(json, asset, Settings);
                    asset.name = Path.GetFileName(path);
                });
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            if (assetToUnload is ScriptableObject)
            {
                Object.DestroyImmediate(assetToUnload);
            }
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Player.AllObjects().OfType<T>().ToArray();

        /// <summary>
        /// Reads and writes the fields the engine serialises: public or [SerializeField], not [NonSerialized].
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ContractResolver = new SerialisedFieldsResolver(), Converters = { new AssetReferenceConverter() } };

        /// <summary>
        /// Reads a field referring to an asset from that asset's path, loading it.
        /// </summary>
        private sealed class AssetReferenceConverter : JsonConverter
        {
            public override bool CanWrite => false;

            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) => reader.Value is string path ? Load(path, objectType) : null;

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
        }

        private sealed class SerialisedFieldsResolver : DefaultContractResolver
        {
            protected override System.Collections.Generic.List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                if (!typeof(Object).IsAssignableFrom(objectType))
                {
                    return base.GetSerializableMembers(objectType);
                }
                return Player.SerialisedFields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }
    }
}
