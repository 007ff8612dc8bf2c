// Stands in for the engine (Unity): AssetBundle and AssetBundleRequest. The engine's bundle format is not read here: a bundle is a zip archive
// whose entries are its assets (lower-case paths, e.g. "assets/tables/card.bytes"). Text and binary entries load as TextAsset, PNG entries as Texture2D,
// text .prefab entries as GameObject (PrefabText, as Resources); any other asset, and any missing one, loads as null.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		readonly Dictionary<string, byte[]> m_Entries = new Dictionary<string, byte[]>();

		AssetBundle() { }

		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path)) return null;
			AssetBundle b = LoadFromMemory(File.ReadAllBytes(path));
			if (b != null) b.name = Path.GetFileName(path);
			return b;
		}

		// Null when the data is not a bundle (here: not a zip archive).
		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			if (binary == null) return null;
			try
			{
				var bundle = new AssetBundle();
				using (var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry e in zip.Entries)
					{
						if (e.FullName.EndsWith("/")) continue;
						using (Stream s = e.Open())
						{
							var m = new MemoryStream();
							s.CopyTo(m);
							bundle.m_Entries[e.FullName.Replace('\\', '/').ToLowerInvariant()] = m.ToArray();
						}
					}
				}
				return bundle;
			}
			catch (InvalidDataException) { return null; }
		}

		public string[] GetAllAssetNames() { return new List<string>(m_Entries.Keys).ToArray(); }
		public bool Contains(string name) { return Find(name) != null; }

		// As the engine: a full path, a file name, or a file name without its extension, case-insensitive.
		string Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			string n = name.Replace('\\', '/').ToLowerInvariant();
			if (m_Entries.ContainsKey(n)) return n;
			foreach (string k in m_Entries.Keys)
			{
				string file = k.Substring(k.LastIndexOf('/') + 1);
				if (file == n || Path.GetFileNameWithoutExtension(file) == n) return k;
			}
			return null;
		}

		public Object LoadAsset(string name, Type type)
		{
			string key = Find(name);
			if (key == null) return null;
			byte[] data = m_Entries[key];
			string assetName = Path.GetFileNameWithoutExtension(key);
			if (key.EndsWith(".png") && type.IsAssignableFrom(typeof(Texture2D)))
			{
				var tex = new Texture2D(2, 2);
				tex.LoadImage(data);
				tex.name = assetName;
				return tex;
			}
			if (key.EndsWith(".prefab") && type.IsAssignableFrom(typeof(GameObject)))
			{
				return PrefabText.Parse(System.Text.Encoding.UTF8.GetString(data), key);
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				return new TextAsset(data, assetName);
			}
			return null;
		}

		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }

		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return new AssetBundleRequest(LoadAsset<T>(name)); }

		public void Unload(bool unloadAllLoadedObjects) { m_Entries.Clear(); }
	}

	// Loads at once: done when made.
	public sealed class AssetBundleRequest : AsyncOperation
	{
		internal AssetBundleRequest(Object asset) { this.asset = asset; Advance(); }
		public Object asset { get; private set; }
	}
}
