// Stand-in for the Unity engine's PlayerPrefs, which cannot be had here: every value kept in a JSON file
// at PlayerPrefs.path, written on each change, so that a second start reads what the first stored.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		public static string path = "PlayerPrefs.json";

		private static string loadedPath;

		private static Dictionary<string, string> values;

		private static Dictionary<string, string> Values
		{
			get
			{
				if (PlayerPrefs.loadedPath != PlayerPrefs.path)
				{
					PlayerPrefs.loadedPath = PlayerPrefs.path;
					PlayerPrefs.values = File.Exists(PlayerPrefs.path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(PlayerPrefs.path)) : new Dictionary<string, string>();
				}
				return PlayerPrefs.values;
			}
		}

		public static string GetString(string key) => PlayerPrefs.Values.TryGetValue(key, out string value) ? value : "";

		public static int GetInt(string key) => PlayerPrefs.Values.TryGetValue(key, out string value) ? int.Parse(value, CultureInfo.InvariantCulture) : 0;

		public static float GetFloat(string key) => PlayerPrefs.Values.TryGetValue(key, out string value) ? float.Parse(value, CultureInfo.InvariantCulture) : 0f;

		public static void SetString(string key, string value)
		{
			PlayerPrefs.Values[key] = value;
			File.WriteAllText(PlayerPrefs.path, JsonSerializer.Serialize(PlayerPrefs.values));
		}

		public static void SetInt(string key, int value) => PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));

		public static void SetFloat(string key, float value) => PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
	}
}
