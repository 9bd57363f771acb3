// Stand-in for the Unity engine (UnityEngine): PlayerPrefs kept in a text file (UNITY_PLAYERPREFS_FILE, default persistentDataPath/PlayerPrefs.txt).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string file;

        static string PathOf()
        {
            var f = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_FILE");
            return string.IsNullOrEmpty(f) ? Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt") : f;
        }
        static Dictionary<string, object> V
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                file = PathOf();
                if (File.Exists(file))
                    foreach (var line in File.ReadAllLines(file))
                    {
                        var p = line.Split('\t');
                        if (p.Length != 3) continue;
                        var key = Unescape(p[1]); var s = Unescape(p[2]);
                        values[key] = p[0] == "i" ? int.Parse(s, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(s, CultureInfo.InvariantCulture) : (object)s;
                    }
                return values;
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 >= s.Length) { b.Append(s[i]); continue; }
                char c = s[++i]; b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return b.ToString();
        }
        internal static void Unload() { values = null; }

        public static string GetString(string key, string defaultValue = "") { return V.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        /// <summary>
        /// Only Save writes the file here, and only after something has been read. Unity also
        /// writes preferences on its own when the application quits, but this stub never does.
        /// </summary>
        public static void Save()
        {
            if (values == null) return;
            var b = new StringBuilder();
            foreach (var kv in values)
            {
                string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                b.Append(t).Append('\t').Append(Escape(kv.Key)).Append('\t')
                 .Append(Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))).Append('\n');
            }
            var dir = Path.GetDirectoryName(Path.GetFullPath(file));
            Directory.CreateDirectory(dir);
            File.WriteAllText(file, b.ToString());
        }
    }
}
