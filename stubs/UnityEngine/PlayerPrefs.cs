// Stands in for the Unity engine: PlayerPrefs kept as JSON in one file per profile folder,
// loaded on first use and written on each change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, this PlayerPrefs has no float keys and no HasKey, DeleteKey or Save, and
	/// GetString always needs a default.
	/// </summary>
	public sealed class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RacingGame");
		static Store store;

		internal static void setFolder(string f) { folder = f; store = null; }

		static string file { get { return Path.Combine(folder, "playerprefs.json"); } }

		static Store load()
		{
			if (store == null)
				store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
			return store;
		}

		static void save()
		{
			Directory.CreateDirectory(folder);
			File.WriteAllText(file, JsonSerializer.Serialize(store));
		}

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return load().ints.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			string v;
			return load().strings.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			load().strings.Remove(key);
			store.ints[key] = value;
			save();
		}

		public static void SetString(string key, string value)
		{
			load().ints.Remove(key);
			store.strings[key] = value;
			save();
		}
	}
}
