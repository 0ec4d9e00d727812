// Stand-in for the Unity engine (UnityEngine): PlayerPrefs - kept as JSON in the file Host.PlayerPrefsPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string s_path;
        private static Dictionary<string, int> s_values;

        static PlayerPrefs()
        {
            // Unity writes the prefs when the application quits.
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Save();
        }

        // Read lazily from the file, again whenever the path changes.
        private static Dictionary<string, int> Values
        {
            get
            {
                if (s_path != Host.PlayerPrefsPath)
                {
                    s_path = Host.PlayerPrefsPath;
                    s_values = File.Exists(s_path) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(s_path)) : new Dictionary<string, int>();
                }
                return s_values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            Dictionary<string, int> values = Values;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(s_path)));
            File.WriteAllText(s_path, JsonSerializer.Serialize(values));
        }
    }
}
