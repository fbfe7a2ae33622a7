// Part of the Unity engine stand-in: Application, Screen, PlayerPrefs, JsonUtility and Resources.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        static readonly string dataPath =
            Path.Combine(Path.GetTempPath(), "unity-stand-in", System.Environment.ProcessId.ToString());

        // The folder always exists in a player, so it is made again after Host.Reset empties it.
        public static string persistentDataPath => Directory.CreateDirectory(dataPath).FullName;
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        internal static void Reset()
        {
            strings.Clear();
            Directory.Delete(Application.persistentDataPath, true);
        }

        public static void SetString(string key, string value) => strings[key] = value;
        public static string GetString(string key) => strings.TryGetValue(key, out string v) ? v : "";
        public static bool HasKey(string key) => strings.ContainsKey(key);

        public static void Save()
        {
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonSerializer.Serialize(strings));
        }
    }

    // Public fields, as Unity's serializer takes them.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (!Host.resources.TryGetValue(path, out Object asset)) return null;
            if (asset is T t) return t;
            return asset is GameObject go ? go.GetComponent<T>() : null;
        }
    }
}
