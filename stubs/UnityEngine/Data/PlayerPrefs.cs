// Stand-in for UnityEngine.PlayerPrefs (Unity engine): int/float/string preferences kept in
// PlayerPrefs.json in Application.persistentDataPath. Every change is written to the file at once
// (Unity writes on Save and on quit; the host may end at any line). Read again when the folder
// changes and after StandIn.Engine.Reset (Reload).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object Gate = new object();
        static Dictionary<string, object> values;   // int, float or string per key
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        // Engine.Reset calls this: forget what is in memory, read the file again on next use.
        internal static void Reload()
        {
            lock (Gate) { values = null; loadedFrom = null; }
        }

        static Dictionary<string, object> Values()
        {
            var path = FilePath;
            if (values != null && loadedFrom == path) return values;
            values = new Dictionary<string, object>();
            loadedFrom = path;
            if (!File.Exists(path)) return values;
            var root = JObject.Parse(File.ReadAllText(path));
            foreach (var p in root.Properties())
            {
                var entry = (JObject)p.Value;
                var type = (string)entry["type"];
                var v = entry["value"];
                if (type == "int") values[p.Name] = (int)v;
                else if (type == "float") values[p.Name] = (float)v;
                else values[p.Name] = (string)v;
            }
            return values;
        }

        static void Write()
        {
            var root = new JObject();
            foreach (var kv in values)
            {
                var type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
                root[kv.Key] = new JObject { ["type"] = type, ["value"] = JToken.FromObject(kv.Value) };
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, root.ToString(Formatting.Indented));
        }

        static void Set(string key, object value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (Gate) { Values()[key] = value; Write(); }
        }

        static T Get<T>(string key, T defaultValue)
        {
            lock (Gate)
            {
                object v;
                return key != null && Values().TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
            }
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key) { return Get(key, 0); }
        public static string GetString(string key) { return Get(key, ""); }

        public static bool HasKey(string key)
        {
            lock (Gate) return key != null && Values().ContainsKey(key);
        }
    }
}
