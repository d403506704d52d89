// Stands in for the Unity engine.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	/// <summary>Values in memory, written to a JSON file at each change (Path is set by the host).</summary>
	public static class PlayerPrefs
	{
		public static string Path = "PlayerPrefs.json";
		private static Dictionary<string, object> s_values;

		private static Dictionary<string, object> Values
		{
			get
			{
				if (s_values == null)
					s_values = File.Exists(Path)
						? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(Path)) ?? new Dictionary<string, object>()
						: new Dictionary<string, object>();
				return s_values;
			}
		}

		/// <summary>Forgets the values in memory; the next read loads the file again.</summary>
		public static void Reload() { s_values = null; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) ? System.Convert.ToInt32(v) : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out object v) ? System.Convert.ToSingle(v) : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) ? System.Convert.ToString(v) : defaultValue; }
		/// <summary>
		/// Unlike Unity, which keeps changes in memory until Save or quit, each setter and delete
		/// here rewrites the whole file at once.
		/// </summary>
		public static void SetInt(string key, int value) { Values[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save() { File.WriteAllText(Path, JsonConvert.SerializeObject(Values, Formatting.Indented)); }
	}
}
