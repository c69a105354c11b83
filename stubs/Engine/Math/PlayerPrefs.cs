// Stand-in for Unity's UnityEngine.PlayerPrefs: keys kept in playerprefs.json under Application.persistentDataPath,
// loaded on first use and written on every Set, Delete and Save.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Values are stored with a type mark: "s:" string, "i:" int.
        static Dictionary<string, string> values;
        /// <summary>
        /// Any thread may call in under this lock; Unity's PlayerPrefs can only be called from the
        /// main thread and throws elsewhere.
        /// </summary>
        static readonly object gate = new object();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    try
                    {
                        if (File.Exists(FilePath))
                            values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? values;
                    }
                    catch (Exception e) when (e is IOException || e is JsonException || e is UnauthorizedAccessException) { }
                }
                return values;
            }
        }

        // Forgets the in-memory copy, so the next read loads the file again.
        internal static void Reload() { lock (gate) values = null; }

        static string Get(string key, char type)
        {
            lock (gate)
            {
                string v;
                return key != null && Values.TryGetValue(key, out v) && v.Length >= 2 && v[0] == type ? v.Substring(2) : null;
            }
        }

        static void Set(string key, char type, string value)
        {
            lock (gate)
            {
                Values[key] = type + ":" + value;
                Save();
            }
        }

        public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, 'i');
            return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }
        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }

        public static bool HasKey(string key) { lock (gate) return key != null && Values.ContainsKey(key); }

        public static void DeleteKey(string key) { lock (gate) { if (key != null && Values.Remove(key)) Save(); } }

        public static void DeleteAll() { lock (gate) { Values.Clear(); Save(); } }

        public static void Save()
        {
            lock (gate)
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
            }
        }
    }
}
