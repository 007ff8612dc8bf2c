// Stands in for the engine (Unity): PlayerPrefs, kept in memory and written to <run folder>/PlayerPrefs.json on Save
// (and read back from it on first use).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly object s_Lock = new object();
		static Dictionary<string, object> s_Values;

		static string FilePath => Path.Combine(EngineLoop.RootFolder, "PlayerPrefs.json");

		sealed class Stored { public Dictionary<string, int> Ints = new Dictionary<string, int>(); public Dictionary<string, float> Floats = new Dictionary<string, float>(); public Dictionary<string, string> Strings = new Dictionary<string, string>(); }

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
				{
					try
					{
						var s = JsonConvert.DeserializeObject<Stored>(File.ReadAllText(FilePath));
						foreach (var kv in s.Ints) s_Values[kv.Key] = kv.Value;
						foreach (var kv in s.Floats) s_Values[kv.Key] = kv.Value;
						foreach (var kv in s.Strings) s_Values[kv.Key] = kv.Value;
					}
					catch (JsonException e) { Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message); }
				}
				return s_Values;
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			lock (s_Lock) return key != null && Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
		}
		static void Set(string key, object value)
		{
			lock (s_Lock) Values[key] = value;
		}

		public static void SetInt(string key, int value) => Set(key, value);
		public static int GetInt(string key) => Get(key, 0);
		public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static float GetFloat(string key) => Get(key, 0f);
		public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static string GetString(string key) => Get(key, "");
		public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
		public static bool HasKey(string key) { lock (s_Lock) return key != null && Values.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (s_Lock) Values.Remove(key); }
		public static void DeleteAll() { lock (s_Lock) Values.Clear(); }

		public static void Save()
		{
			lock (s_Lock)
			{
				var s = new Stored();
				foreach (var kv in Values)
				{
					if (kv.Value is int i) s.Ints[kv.Key] = i;
					else if (kv.Value is float f) s.Floats[kv.Key] = f;
					else s.Strings[kv.Key] = (string)kv.Value;
				}
				Directory.CreateDirectory(EngineLoop.RootFolder);
				File.WriteAllText(FilePath, JsonConvert.SerializeObject(s, Formatting.Indented));
			}
		}

		// Drops the in-memory values; the next use reads the file again, as a new run would.
		internal static void ResetMemory() { lock (s_Lock) s_Values = null; }
	}
}
