// Stand-in for the Unity engine, not the engine: PlayerPrefs kept in a JSON file under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> ms_Values = new Dictionary<string, object>();

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Load()
        {
            // Load replaces every value in memory with the file's contents, so keys set since the
            // last Save are dropped; Unity's PlayerPrefs has no such call.
            ms_Values = new Dictionary<string, object>();
            if (File.Exists(FilePath))
            {
                foreach (var pair in JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)))
                {
                    ms_Values[pair.Key] = pair.Value is double d ? (float)d : pair.Value is long l ? (int)l : pair.Value;
                }
            }
        }

        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(ms_Values, Formatting.Indented));

        public static bool HasKey(string key) => ms_Values.ContainsKey(key);

        public static void DeleteKey(string key) => ms_Values.Remove(key);

        public static void DeleteAll() => ms_Values.Clear();

        public static void SetInt(string key, int value) => ms_Values[key] = value;

        public static void SetFloat(string key, float value) => ms_Values[key] = value;

        public static void SetString(string key, string value) => ms_Values[key] = value;

        public static int GetInt(string key, int defaultValue = 0) => ms_Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) => ms_Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;

        public static string GetString(string key, string defaultValue = "") => ms_Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    }
}
