// Stand-in for the engine's (Unity) PlayerPrefs: kept in a file under Application.persistentDataPath, written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");
		static Dictionary<string, object> V { get { if (values == null) Load(); return values; } }

		// One line per key: type letter, key and value, tab separated and escaped.
		internal static void Load()
		{
			values = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			foreach (var line in File.ReadAllLines(FilePath))
			{
				var p = line.Split('\t');
				if (p.Length != 3) continue;
				string k = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
				values[k] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
			}
		}
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, V.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" +
				Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}
		/// <summary>
		/// Writes the file on every change; Unity keeps changes in memory until Save is called or
		/// the application quits.
		/// </summary>
		static void Set(string key, object v) { V[key] = v; Save(); }
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key) => V.TryGetValue(key, out var v) && v is int i ? i : 0;
		public static float GetFloat(string key) => V.TryGetValue(key, out var v) && v is float f ? f : 0;
		public static string GetString(string key, string defaultValue = "") => V.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => V.ContainsKey(key);
		public static void DeleteKey(string key) { if (V.Remove(key)) Save(); }
		public static void DeleteAll() { V.Clear(); Save(); }
		// All keys and values, for the host's `prefs` command.
		public static IEnumerable<KeyValuePair<string, object>> All => V.OrderBy(kv => kv.Key, StringComparer.Ordinal).ToList();
	}
}
