// Stands in for the engine (Unity): UnityEngine.SceneManagement. Scenes are not written, so a loaded scene is empty;
// loading in Single mode (at the start of the next frame) destroys the root objects not kept by DontDestroyOnLoad.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	internal sealed class SceneData
	{
		static int s_NextHandle;
		public readonly int handle = ++s_NextHandle;
		public string name;
		public int buildIndex;
		public bool isLoaded = true;
		public SceneData(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
	}

	public struct Scene : IEquatable<Scene>
	{
		readonly SceneData m_Data;
		internal Scene(SceneData data) { m_Data = data; }

		public string name => m_Data?.name;
		/// <summary>
		/// The path is always built as "Assets/Scenes/" plus the name plus ".unity", whereas Unity
		/// gives the scene asset's actual path.
		/// </summary>
		public string path => m_Data == null ? "" : "Assets/Scenes/" + m_Data.name + ".unity";
		public int buildIndex => m_Data?.buildIndex ?? -1;
		public bool isLoaded => m_Data != null && m_Data.isLoaded;
		public int handle => m_Data?.handle ?? 0;
		public bool IsValid() => m_Data != null;
		public int rootCount => GetRootGameObjects().Length;
		public GameObject[] GetRootGameObjects()
		{
			var list = new List<GameObject>();
			if (m_Data == null) return list.ToArray();
			foreach (GameObject go in EngineLoop.LiveGameObjects())
				if (go.transform.parent == null && go.m_Scene == m_Data) list.Add(go);
			return list.ToArray();
		}

		public bool Equals(Scene other) => m_Data == other.m_Data;
		public override bool Equals(object obj) => obj is Scene s && Equals(s);
		public override int GetHashCode() => handle;
		public static bool operator ==(Scene a, Scene b) => a.m_Data == b.m_Data;
		public static bool operator !=(Scene a, Scene b) => a.m_Data != b.m_Data;
	}

	public static class SceneManager
	{
		sealed class Pending { public SceneData Scene; public LoadSceneMode Mode; public AsyncOperation Op; }

		static readonly List<SceneData> s_Loaded = new List<SceneData>();
		static readonly List<Pending> s_Pending = new List<Pending>();
		static SceneData s_Active;
		static SceneData s_DontDestroy;

		// Scene names by build index (the Host or a test may fill it; unknown names get index -1).
		public static readonly List<string> BuildScenes = new List<string>();

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, Scene> activeSceneChanged;

		internal static SceneData ActiveSceneData
		{
			get
			{
				if (s_Active == null) { s_Active = new SceneData(BuildScenes.Count > 0 ? BuildScenes[0] : "Main", 0); s_Loaded.Add(s_Active); }
				return s_Active;
			}
		}
		internal static SceneData DontDestroyScene => s_DontDestroy ?? (s_DontDestroy = new SceneData("DontDestroyOnLoad", -1));

		public static int sceneCount { get { var _ = ActiveSceneData; return s_Loaded.Count; } }
		public static int sceneCountInBuildSettings => BuildScenes.Count;
		public static Scene GetActiveScene() => new Scene(ActiveSceneData);
		public static Scene GetSceneAt(int index) { var _ = ActiveSceneData; return new Scene(s_Loaded[index]); }
		public static Scene GetSceneByName(string name)
		{
			foreach (SceneData s in s_Loaded) if (s.name == name) return new Scene(s);
			return default(Scene);
		}
		public static bool SetActiveScene(Scene scene)
		{
			foreach (SceneData s in s_Loaded)
			{
				if (s.handle != scene.handle) continue;
				SceneData old = ActiveSceneData;
				s_Active = s;
				activeSceneChanged?.Invoke(new Scene(old), scene);
				return true;
			}
			return false;
		}

		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
		public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
		/// <summary>
		/// In this stub, a name that is not in BuildScenes still loads, as an empty scene with
		/// build index -1. Unity logs an error and loads nothing for a scene missing from the build
		/// settings.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode) => Queue(sceneName, BuildScenes.IndexOf(sceneName), mode);
		/// <summary>
		/// An index outside BuildScenes still loads here, as a scene named "Scene" plus the index.
		/// Unity logs an error and loads nothing for an invalid build index.
		/// </summary>
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Queue(SceneName(sceneBuildIndex), sceneBuildIndex, mode);
		public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => QueueAsync(sceneName, BuildScenes.IndexOf(sceneName), mode);
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => QueueAsync(SceneName(sceneBuildIndex), sceneBuildIndex, mode);

		public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
		/// <summary>
		/// There is no check here, so an invalid scene still gets an operation back. In Unity this
		/// call returns null for a scene that is not valid.
		/// </summary>
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			var op = new AsyncOperation();
			op.m_OnActivate = () => Unload(scene);
			EngineLoop.AddOperation(op);
			return op;
		}

		static string SceneName(int index) => index >= 0 && index < BuildScenes.Count ? BuildScenes[index] : "Scene" + index;

		static void Queue(string name, int index, LoadSceneMode mode) => s_Pending.Add(new Pending { Scene = new SceneData(name, index), Mode = mode });
		static AsyncOperation QueueAsync(string name, int index, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			var p = new Pending { Scene = new SceneData(name, index), Mode = mode, Op = op };
			op.m_OnActivate = () => Activate(p);
			EngineLoop.AddOperation(op);
			return op;
		}

		// Called at the start of each frame.
		internal static void ProcessPending()
		{
			while (s_Pending.Count > 0)
			{
				Pending p = s_Pending[0];
				s_Pending.RemoveAt(0);
				Activate(p);
			}
		}

		static void Activate(Pending p)
		{
			SceneData old = ActiveSceneData;
			if (p.Mode == LoadSceneMode.Single)
			{
				foreach (SceneData s in s_Loaded.ToArray()) Unload(new Scene(s));
				s_Active = p.Scene;
			}
			s_Loaded.Add(p.Scene);
			Time.LevelLoaded();
			sceneLoaded?.Invoke(new Scene(p.Scene), p.Mode);
			if (p.Mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(new Scene(old), new Scene(p.Scene));
		}

		static void Unload(Scene scene)
		{
			foreach (GameObject go in scene.GetRootGameObjects()) EngineLoop.DestroyNow(go);
			SceneData data = s_Loaded.Find(s => s.handle == scene.handle);
			if (data == null) return;
			data.isLoaded = false;
			s_Loaded.Remove(data);
			sceneUnloaded?.Invoke(scene);
		}

		internal static void Reset()
		{
			s_Loaded.Clear();
			s_Pending.Clear();
			s_Active = null;
			s_DontDestroy = null;
		}
	}
}
