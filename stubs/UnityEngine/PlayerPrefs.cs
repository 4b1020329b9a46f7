// Stand-in for the Unity engine: PlayerPrefs, kept in a JSON file in Application.persistentDataPath.
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static JObject s_Prefs;

		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
		static JObject Prefs => s_Prefs ??= File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();

		static JToken Get(string key, JTokenType type) => Prefs.TryGetValue(key, out JToken v) && v.Type == type ? v : null;

		static void Set(string key, JToken value)
		{
			Prefs[key] = value;
			// Every set and delete writes the file at once, whereas Unity writes to disk only on
			// Save or on quit.
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0) => (int?)Get(key, JTokenType.Integer) ?? defaultValue;
		public static string GetString(string key, string defaultValue = "") => (string)Get(key, JTokenType.String) ?? defaultValue;
		public static void SetInt(string key, int value) => Set(key, new JValue(value));
		public static void SetString(string key, string value) => Set(key, new JValue(value ?? ""));
		public static bool HasKey(string key) => Prefs.ContainsKey(key);

		public static void DeleteKey(string key)
		{
			Prefs.Remove(key);
			Save();
		}

		public static void Save() => File.WriteAllText(FilePath, Prefs.ToString());

		internal static void Clear()
		{
			s_Prefs = null;
			File.Delete(FilePath);
		}
	}
}
