// Stand-in for Unity's PlayerPrefs (kept in a text file, one key a line, rewritten on every change;
// the environment variable PLAYERPREFS_FILE names it) and Resources (a registry the host fills).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, KeyValuePair<char, string>> values;
        static string path;

        static Dictionary<string, KeyValuePair<char, string>> Values
        {
            get
            {
                if (values == null)
                {
                    Load();
                }
                return values;
            }
        }

        internal static void Reload()
        {
            values = null;
        }

        static void Load()
        {
            path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
            if (string.IsNullOrEmpty(path))
            {
                path = "playerprefs.txt";
            }
            values = new Dictionary<string, KeyValuePair<char, string>>();
            if (!File.Exists(path))
            {
                return;
            }
            // A line: key, tab, type letter (i, f or s), tab, value; tabs, newlines and
            // backslashes inside are escaped.
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length == 3 && parts[1].Length == 1)
                {
                    values[Unescape(parts[0])] = new KeyValuePair<char, string>(parts[1][0], Unescape(parts[2]));
                }
            }
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                {
                    b.Append(s[i]);
                }
            }
            return b.ToString();
        }

        static void Set(string key, char type, string value)
        {
            Values[key] = new KeyValuePair<char, string>(type, value);
            Save();
        }

        static string Get(string key, char type)
        {
            KeyValuePair<char, string> entry;
            return Values.TryGetValue(key, out entry) && entry.Key == type ? entry.Value : null;
        }

        public static void Save()
        {
            Dictionary<string, KeyValuePair<char, string>> all = Values;
            File.WriteAllLines(path, all.Select(e => Escape(e.Key) + "\t" + e.Value.Key + "\t" + Escape(e.Value.Value)));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, 'i');
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string v = Get(key, 'f');
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static void SetString(string key, string value)
        {
            Set(key, 's', value ?? string.Empty);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, 's') ?? defaultValue;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Add(string path, Object asset)
        {
            assets[path] = asset;
        }

        // A prefab: Instantiate of it runs build, then its Awake messages.
        public static GameObject AddPrefab(string path, Func<GameObject> build)
        {
            GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1), true);
            prefab.factory = build;
            assets[path] = prefab;
            return prefab;
        }

        internal static void Clear()
        {
            assets.Clear();
        }

        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            return assets.TryGetValue(path, out asset) ? asset as T : null;
        }

        public static T[] LoadAll<T>(string folder) where T : Object
        {
            return assets.Where(a => a.Key.StartsWith(folder + "/", StringComparison.Ordinal) && a.Value is T)
                .OrderBy(a => a.Key, StringComparer.Ordinal)
                .Select(a => (T)a.Value)
                .ToArray();
        }
    }
}
