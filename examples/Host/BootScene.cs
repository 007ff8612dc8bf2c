// The engine's part of the start: the boot scene's objects (the root carrying SoulzMain and its named children with
// the components SoulzMain.Awake finds on them, the build parameters it carries), the server and bundle store address
// settings pointed at the local server stand-ins, and the data tables and the bundle store's folder under the run folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
	public sealed class BootScene : IDisposable
	{
		// The children of the boot scene's root, in the scene's order.
		public static readonly string[] ChildNames =
		{
			"LobbyController", "BattlenetController", "Net", "UIManager", "UICamera", "EventSystem",
			"EffectInstance", "SoundManager", "DefineValue", "DefinePlayerParam",
		};

		// The UI roots that UIManager finds under itself, and the scene's objects under them (a Text where UIManager reads one).
		public static readonly string[] UIRootNames = { "UIRootMain", "UIRootPopup", "UIRootSystemPopup", "UICheat_Button" };
		public static readonly string[] UISceneObjects =
		{
			"UIRootSystemPopup/UIHandGuide", "UIRootPopup/UIPart_HandGuide_Auto", "UIRootMain/UIHudTextManager",
			"UIRootSystemPopup/UIDeepLinkMessage_comp/SystemText:Text", "UIRootSystemPopup/UIDeepLinkMessage_comp/SystemTextPrefab:Text",
			"UIRootSystemPopup/UISystemMessage_comp_GMS/SystemText:Text", "UIRootSystemPopup/UISystemMessage_comp_GMS/SystemTextPrefab:Text",
		};

		// The build parameters the scene's SoulzMain carries: an Android build for the platform's sandbox, with in-app
		// purchases (the platform's billing), whose bundles are published to the store's "build" folder.
		public const string BuildParameters = "[{\"key\":\"bundle_id\",\"value\":\"local.game\"},{\"key\":\"hive_server_name\",\"value\":\"real_sandbox\"},"
			+ "{\"key\":\"enable_inapp\",\"value\":\"true\"},{\"key\":\"publish_remote_dir\",\"value\":\"build\"}]";
		public const string GitCommitCount = "1";
		// The folder of the run folder that the content stand-in serves.
		public const string ContentFolderName = "content";

		// The client version the scene's Net carries (major.minor.patch, as Net.full_version reads it).
		public const string Version = "1.0.0";

		public GameObject Root { get; private set; }
		public GameServer.LocalServers Servers { get; private set; }

		// Writes the data tables under the run folder, starts the local server stand-ins on 127.0.0.1 (the content
		// stand-in serving <run folder>/content, with an empty patch list where it has none) and builds and activates the
		// boot scene pointed at them (runFolder null: the engine stand-in's default run folder).
		public static BootScene Start(string runFolder = null, IDictionary<Type, object[]> tableRows = null)
		{
			if (runFolder != null)
				EngineLoop.RootFolder = runFolder;
			TableData.WriteAll(Path.Combine(EngineLoop.RootFolder, "Resources", "ScriptTable"), tableRows);
			var servers = GameServer.LocalServers.Start(0, Path.Combine(EngineLoop.RootFolder, ContentFolderName));
			try
			{
				string patchList = PatchListFile(EngineLoop.RootFolder);
				if (!File.Exists(patchList))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(patchList));
					File.WriteAllText(patchList, "{\"git_commit_count\":\"" + GitCommitCount + "\",\"patch_list\":[]}");
				}
				Publish(EngineLoop.RootFolder);
				AssetBundleManager.m_ASSET_BUNDLE_CDN_URL = AssetBundleManager.m_ASSET_BUNDLE_NAS_URL = servers.ContentUrl;
				return new BootScene { Servers = servers, Root = Build(servers.Url) };
			}
			catch
			{
				servers.Stop();
				throw;
			}
		}

		// Builds the scene's objects inactive, adds the components the scene carries, sets the server address,
		// then activates the root: Awake runs once every object exists, as when the engine loads the scene.
		public static GameObject Build(string askServerUrl)
		{
			var root = new GameObject("SoulzMain");
			root.SetActive(false);
			foreach (string name in ChildNames)
				new GameObject(name).transform.SetParent(root.transform, false);

			JenkinsParam build = root.AddComponent<SoulzMain>().m_JenkinsParam;
			build.SetData(BuildParameters);
			build.GitCommitCount = GitCommitCount;
			// The lobby's sky and fog colour for each of its camera zones.
			LobbyController lobby = Child(root, "LobbyController").AddComponent<LobbyController>();
			foreach (CameraZone zone in Enum.GetValues(typeof(CameraZone)))
			{
				lobby.SkyboxColor.Add(Color.white);
				lobby.FogColor.Add(Color.gray);
			}
			Net net = Child(root, "Net").AddComponent<Net>();
			net.askServerUrl = askServerUrl;
			net.version = Version;
			// The UI's roots are objects of the scene under UIManager (the panels themselves are prefabs, not written).
			GameObject ui = Child(root, "UIManager");
			ui.AddComponent<Canvas>();
			ui.AddComponent<UnityEngine.UI.CanvasScaler>();
			foreach (string name in UIRootNames)
				new GameObject(name, typeof(RectTransform)).transform.SetParent(ui.transform, false);
			foreach (string path in UISceneObjects)
			{
				string[] parts = path.Split(':');
				Transform t = ui.transform;
				foreach (string name in parts[0].Split('/'))
				{
					Transform c = t.Find(name);
					if (c == null)
						(c = new GameObject(name, typeof(RectTransform)).transform).SetParent(t, false);
					t = c;
				}
				if (parts.Length > 1)
					t.gameObject.AddComponent<UnityEngine.UI.Text>();
			}
			// The system messages are shown on demand.
			foreach (string path in new[] { "UIRootSystemPopup/UIDeepLinkMessage_comp", "UIRootSystemPopup/UISystemMessage_comp_GMS" })
				ui.transform.Find(path).gameObject.SetActive(false);
			Child(root, "UICamera").AddComponent<Camera>();
			Child(root, "EventSystem").AddComponent<EventSystem>();
			Child(root, "DefineValue").AddComponent<DefineValue>();
			Child(root, "DefinePlayerParam").AddComponent<DefinePlayerParam>();
			// BattlenetController, UIManager, EffectInstance and SoundManager are added by SoulzMain.Awake itself.

			// The scene's components come as the engine loads them from the scene file.
			foreach (Component c in root.GetComponentsInChildren<Component>(true))
				if (c is MonoBehaviour)
					LoadSerializedFields(c, 0);

			root.SetActive(true);
			return root;
		}

		// The engine's scene loading leaves no saved field null: a string is "", a list or array is empty and a
		// [Serializable] class is an instance (to a depth of 10); references to engine objects stay as they are.
		static void LoadSerializedFields(object target, int depth)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			if (depth >= 10)
				return;
			for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(flags))
				{
					if (field.IsInitOnly || field.IsNotSerialized || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
						continue;
					Type type = field.FieldType;
					object value = field.GetValue(target);
					if (value == null)
					{
						if (type == typeof(string))
							value = "";
						else if (type.IsArray && type.GetArrayRank() == 1 && IsSaved(type.GetElementType()))
							value = Array.CreateInstance(type.GetElementType(), 0);
						else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && IsSaved(type.GetGenericArguments()[0]))
							value = Activator.CreateInstance(type);
						else if (IsSavedClass(type))
							value = Activator.CreateInstance(type, true);
						else
							continue;
						field.SetValue(target, value);
					}
					if (IsSavedClass(type))
						LoadSerializedFields(value, depth + 1);
				}
			}
		}

		static bool IsSavedClass(Type type)
		{
			return type.IsClass && !type.IsAbstract && !type.IsGenericTypeDefinition && type.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(UnityEngine.Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
				&& !(type.Namespace ?? "").StartsWith("System") && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		static bool IsSaved(Type type)
		{
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(UnityEngine.Object).IsAssignableFrom(type)
				|| (type.IsValueType && type.Namespace == "UnityEngine") || IsSavedClass(type)
				|| (type.IsValueType && type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System"));
		}

		// The patch list the client asks the bundle store for, in the run folder's content folder (its bundles lie beside it):
		// <store>/<publish_remote_dir>/asset_bundle/<server_ver>.<asset_bundle_ver>/android/patch_list.json.
		public static string PatchListFile(string runFolder)
		{
			return Path.Combine(runFolder, ContentFolderName, "build", "asset_bundle",
				GameServer.Lobby.LobbyServer.ServerVersion + "." + GameServer.Lobby.LobbyServer.AssetBundleVersion, "android", "patch_list.json");
		}

		// The bundles that ship with the game's scripts (src/Bundles/<bundle>/, copied beside the program), a folder each.
		public static string ShippedBundles { get { return Path.Combine(AppContext.BaseDirectory, "Bundles"); } }

		// Publishes each shipped bundle to the bundle store (the run's content folder) where the store lacks it, as the
		// game's build does: its files packed into the bundle and the bundle listed in the store's patch list.
		public static void Publish(string runFolder)
		{
			foreach (string folder in Directory.GetDirectories(ShippedBundles))
			{
				var type = (AssetBundleType)Enum.Parse(typeof(AssetBundleType), Path.GetFileName(folder));
				if (File.Exists(BundleFile(runFolder, type)))
					continue;
				var entries = new List<(string, string)>();
				foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
					entries.Add((Path.GetRelativePath(folder, file).Replace('\\', '/'), File.ReadAllText(file)));
				entries.Sort();
				PutBundle(runFolder, type, entries.ToArray());
			}
		}

		public static string BundleFile(string runFolder, AssetBundleType type)
		{
			return Path.Combine(Path.GetDirectoryName(PatchListFile(runFolder)), type.ToString().ToLowerInvariant());
		}

		// Adds the entries to the bundle of the type in the bundle store (in the engine stand-in's bundle format: a zip
		// archive) and lists it in the store's patch list; returns the bundle's file. The same entries make the same file.
		public static string PutBundle(string runFolder, AssetBundleType type, params (string name, string text)[] entries)
		{
			string listFile = PatchListFile(runFolder);
			string tag = type.ToString().ToLowerInvariant();
			string file = BundleFile(runFolder, type);
			Directory.CreateDirectory(Path.GetDirectoryName(listFile));
			using (var zip = ZipFile.Open(file, ZipArchiveMode.Update))
				foreach (var (name, text) in entries)
				{
					ZipArchiveEntry entry = zip.CreateEntry(name);
					entry.LastWriteTime = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
					using (var w = new StreamWriter(entry.Open()))
						w.Write(text);
				}
			byte[] data = File.ReadAllBytes(file);
			var list = File.Exists(listFile) ? SoulzJson.FromJson<ClientPatchInfo>(File.ReadAllText(listFile)) : new ClientPatchInfo { git_commit_count = GitCommitCount };
			list.patch_list.RemoveAll(it => it.GetAssetBundleTag() == tag);
			byte[] md5 = System.Security.Cryptography.MD5.HashData(data);
			list.patch_list.Add(AssetBundlePatchInfo.Create(type.ToString(), tag, Hash128.Parse(Convert.ToHexString(md5)), BitConverter.ToUInt32(md5, 0), data.Length));
			File.WriteAllText(listFile, SoulzJson.ToJson(list));
			return file;
		}

		static GameObject Child(GameObject root, string name)
		{
			return root.transform.Find(name).gameObject;
		}

		public void Dispose()
		{
			if (Servers != null)
				Servers.Stop();
			Servers = null;
		}
	}
}
