// Stand-in for UnityEngine's PlayerPrefs: typed key/values kept in <DataPath>/PlayerPrefs.txt, written on each Set and on Save.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, object> values;

        /// <summary>
        /// Prefs live in a text file under the engine's data path, not in the registry or plist
        /// files Unity uses.
        /// </summary>
        static string FilePath => Path.Combine(Engine.DataPath, "PlayerPrefs.txt");

        // Drops the in-memory copy; the next access reads the file again.
        internal static void Forget() { lock (gate) values = null; }

        // One line a key: key TAB type (i/f/s) TAB value, with \\, \t, \n escaped.
        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return values;
                foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
                {
                    var p = line.Split('\t');
                    if (p.Length != 3) continue;
                    string key = Unescape(p[0]), v = Unescape(p[2]);
                    switch (p[1])
                    {
                        case "i": if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i; break;
                        case "f": if (float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) values[key] = f; break;
                        default: values[key] = v; break;
                    }
                }
                return values;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        public static void Save()
        {
            lock (gate)
            {
                var sb = new StringBuilder();
                foreach (var kv in Values)
                {
                    string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                    string v = kv.Value is float fv ? fv.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                    sb.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(v)).Append('\n');
                }
                Directory.CreateDirectory(Engine.DataPath);
                File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
            }
        }

        /// <summary>
        /// Each Set rewrites the whole file at once. Unity keeps changes in memory until Save or
        /// quit.
        /// </summary>
        static void Set(string key, object value) { lock (gate) Values[key] = value; Save(); }
        static object Get(string key) { lock (gate) return Values.TryGetValue(key, out var v) ? v : null; }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key) is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key) is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key) is string s ? s : defaultValue;
        public static bool HasKey(string key) => Get(key) != null;
    }
}
