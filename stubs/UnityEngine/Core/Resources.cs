// Stands in for the engine (Unity): Resources. Loads from <run folder>/Resources, then from the Resources folder beside
// the program (the app's own), paths matched case-insensitively: a TextAsset from a .txt/.bytes/.json/.csv/... file; a
// GameObject from a text .prefab file (PrefabText) or one a test registered; other asset types (sprites, textures,
// sounds) come from loaders the rest of the engine stand-in registers (blank placeholders).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset => m_Asset;
	}

	public static class Resources
	{
		static readonly string[] s_TextExtensions = { ".txt", ".bytes", ".json", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };
		static readonly string[] s_PrefabExtensions = { ".prefab" };
		static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly List<Func<string, Type, Object>> s_Loaders = new List<Func<string, Type, Object>>();

		public static string Folder => Path.Combine(EngineLoop.RootFolder, "Resources");
		// The app's own resources, shipped beside the program.
		public static string AppFolder => Path.Combine(AppContext.BaseDirectory, "Resources");

		// Makes an asset loadable at a path (a prefab built by a test: it leaves the scene and becomes an asset).
		public static void Register(string path, Object asset)
		{
			if (asset is GameObject go) EngineLoop.MakeAsset(go);
			s_Registered[Normalize(path)] = asset;
		}
		// Adds a loader for asset types the core does not make (called with the path and the type asked for).
		public static void RegisterLoader(Func<string, Type, Object> loader) { if (loader != null) s_Loaders.Add(loader); }

		static string Normalize(string path) => (path ?? "").Replace('\\', '/').Trim('/');

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path, Type systemTypeInstance)
		{
			path = Normalize(path);
			if (s_Registered.TryGetValue(path, out Object reg) && reg && systemTypeInstance.IsInstanceOfType(reg)) return reg;
			string key = systemTypeInstance.FullName + ":" + path;
			if (s_Loaded.TryGetValue(key, out Object cached) && cached) return cached;
			Object found = null;
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) || systemTypeInstance == typeof(TextAsset))
			{
				string file = FindFile(path, s_TextExtensions);
				if (file != null) found = new TextAsset(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(path));
			}
			if (found == null && systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
			{
				string prefabKey = typeof(GameObject).FullName + ":" + path;
				if (s_Loaded.TryGetValue(prefabKey, out cached) && cached) return cached;
				string file = FindFile(path, s_PrefabExtensions);
				if (file != null) s_Loaded[prefabKey] = found = PrefabText.Parse(File.ReadAllText(file), file);
			}
			if (found == null && systemTypeInstance != typeof(GameObject) && systemTypeInstance != typeof(TextAsset))
			{
				foreach (var loader in s_Loaders)
				{
					found = loader(path, systemTypeInstance);
					if (found != null && systemTypeInstance.IsInstanceOfType(found)) break;
					found = null;
				}
			}
			if (found != null) s_Loaded[key] = found;
			return found;
		}

		static string FindFile(string path, string[] extensions)
		{
			foreach (string folder in new[] { Folder, AppFolder })
			{
				if (!Directory.Exists(folder)) continue;
				string dir = folder;
				string[] parts = path.Split('/');
				for (int i = 0; i < parts.Length - 1 && dir != null; i++)
					dir = FindEntry(Directory.GetDirectories(dir), parts[i]);
				if (dir == null) continue;
				string[] files = Directory.GetFiles(dir);
				foreach (string ext in extensions)
				{
					string file = FindEntry(files, parts[parts.Length - 1] + ext);
					if (file != null) return file;
				}
			}
			return null;
		}

		// The entry of the list whose name is the name asked for, in any case (the exact case first).
		static string FindEntry(string[] entries, string name)
		{
			string other = null;
			foreach (string e in entries)
			{
				string n = Path.GetFileName(e);
				if (n == name) return e;
				if (other == null && string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) other = e;
			}
			return other;
		}

		public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
		/// <summary>
		/// The asset is loaded at once, inside this call, so asset is already set when the request
		/// is returned; Unity loads it in the background and sets asset when the request is done.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			var req = new ResourceRequest();
			req.m_Asset = Load(path, type);
			EngineLoop.AddOperation(req);
			return req;
		}

		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
		public static T[] LoadAll<T>(string path) where T : Object => Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o);
		/// <summary>
		/// Files give only TextAssets here, and only from the run folder's Resources, not the app's
		/// own folder; Unity's LoadAll returns every asset type in the folder.
		/// </summary>
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			path = Normalize(path);
			var result = new List<Object>();
			foreach (var kv in s_Registered)
				if ((kv.Key == path || kv.Key.StartsWith(path + "/") || path.Length == 0) && kv.Value && systemTypeInstance.IsInstanceOfType(kv.Value)) result.Add(kv.Value);
			string dir = Path.Combine(Folder, path);
			if (Directory.Exists(dir) && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				foreach (string file in Directory.GetFiles(dir))
				{
					if (Array.IndexOf(s_TextExtensions, Path.GetExtension(file).ToLowerInvariant()) < 0) continue;
					string rel = (path.Length > 0 ? path + "/" : "") + Path.GetFileNameWithoutExtension(file);
					Object o = Load(rel, typeof(TextAsset));
					if (o != null) result.Add(o);
				}
			}
			return result.ToArray();
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object => Array.ConvertAll(FindObjectsOfTypeAll(typeof(T)), o => (T)o);
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			var result = new List<Object>();
			foreach (GameObject go in EngineLoop.LiveGameObjects())
			{
				if (type.IsInstanceOfType(go)) result.Add(go);
				foreach (Component c in go.m_Components)
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) result.Add(c);
			}
			foreach (Object o in s_Loaded.Values)
				if (o && type.IsInstanceOfType(o) && !result.Contains(o)) result.Add(o);
			foreach (Object o in s_Registered.Values)
				if (o && type.IsInstanceOfType(o) && !result.Contains(o)) result.Add(o);
			return result.ToArray();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var kv in new List<KeyValuePair<string, Object>>(s_Loaded))
				if (ReferenceEquals(kv.Value, assetToUnload)) s_Loaded.Remove(kv.Key);
		}
		/// <summary>
		/// Drops every cached asset, used or not, so a later Load reads or builds a new copy; Unity
		/// unloads only the assets that nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			s_Loaded.Clear();
			var op = new AsyncOperation();
			EngineLoop.AddOperation(op);
			return op;
		}

		internal static void ResetRegistered()
		{
			s_Registered.Clear();
			s_Loaded.Clear();
		}
	}
}
