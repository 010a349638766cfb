// Stand-in for Unity's PlayerPrefs: int and string values in a JSON file (UnityStandIn.Host.PlayerPrefsFile), written on every Set.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Values are int or string; null until first access after start or Reload.
        static Dictionary<string, object> values;

        // The host calls this when the file changes or the engine is reset: the next read loads the file.
        internal static void Reload()
        {
            values = null;
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                string file = UnityStandIn.Host.PlayerPrefsFile;
                if (File.Exists(file))
                {
                    using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                        values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : (object)p.Value.GetString();
                }
                return values;
            }
        }

        static void Store(string key, object value)
        {
            Values[key] = value;
            string file = UnityStandIn.Host.PlayerPrefsFile;
            string dir = Path.GetDirectoryName(file);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(file, JsonSerializer.Serialize(values));
        }

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static int GetInt(string key) => GetInt(key, 0);
        public static void SetInt(string key, int value) => Store(key, value);

        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static void SetString(string key, string value) => Store(key, value);
    }
}
