// Stands in for the engine (Unity): the frame loop that the Host and the tests drive. Each Step is one frame:
// posted actions, pending scene loads and async operations, Start, Update, coroutines, Invoke timers, LateUpdate,
// end-of-frame coroutines, then the objects destroyed this frame get OnDisable/OnDestroy and leave the tree.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		static readonly object s_PostLock = new object();
		static readonly Queue<Action> s_Posted = new Queue<Action>();
		static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> s_DestroyTimers = new List<KeyValuePair<Object, float>>();
		static readonly List<AsyncOperation> s_Operations = new List<AsyncOperation>();
		static string s_RootFolder;

		// The run folder: Application paths, PlayerPrefs and Resources live under it. Default: ".run" under the current directory.
		public static string RootFolder
		{
			get { return s_RootFolder ?? (s_RootFolder = Path.Combine(Directory.GetCurrentDirectory(), ".run")); }
			set { s_RootFolder = value; }
		}

		// Queues an action to run on the frame loop at the start of the next frame (safe from any thread).
		public static void Post(Action action)
		{
			if (action == null) return;
			lock (s_PostLock) s_Posted.Enqueue(action);
		}

		public static void Run(int frames, float deltaTime)
		{
			for (int i = 0; i < frames; i++) Step(deltaTime);
		}

		public static void Step(float deltaTime)
		{
			MainThreadId = Environment.CurrentManagedThreadId;
			Time.BeginFrame(deltaTime);
			while (true)
			{
				Action a;
				lock (s_PostLock) { if (s_Posted.Count == 0) break; a = s_Posted.Dequeue(); }
				try { a(); } catch (Exception e) { Debug.LogException(e); }
			}
			SceneManager.ProcessPending();
			foreach (AsyncOperation op in s_Operations.ToArray())
				if (op.Advance()) s_Operations.Remove(op);
			for (int i = 0; i < s_DestroyTimers.Count; i++)
				if (Time.time >= s_DestroyTimers[i].Value) { s_DestroyQueue.Add(s_DestroyTimers[i].Key); s_DestroyTimers.RemoveAt(i--); }

			foreach (MonoBehaviour mb in s_PendingStart.ToArray())
			{
				if (mb.m_Destroyed) { RemoveRef(s_PendingStart, mb); continue; }
				if (!mb.isActiveAndEnabled || mb.m_Started) continue;
				mb.m_Started = true;
				RemoveRef(s_PendingStart, mb);
				if (Messages.Lifecycle(mb, "Start") is System.Collections.IEnumerator routine && mb.isActiveAndEnabled)
					mb.StartCoroutine(routine);
			}
			CallAll("Update");
			Coroutines.Step(false);
			Invoker.Step();
			CallAll("LateUpdate");
			Coroutines.Step(true);
			while (s_DestroyQueue.Count > 0)
			{
				Object o = s_DestroyQueue[0];
				s_DestroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
		}

		// The app goes to the background (true) or comes back (false), as the phone makes it: OnApplicationPause.
		public static void Pause(bool paused)
		{
			SendToAll("OnApplicationPause", paused);
		}

		// Sends a message (OnApplicationQuit, OnApplicationPause) to the scripts of all live active objects.
		internal static void SendToAll(string method, object arg = null)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.m_Destroyed && mb.m_Awoken && mb.m_GameObject.activeInHierarchy && Messages.Has(mb, method)) Messages.TryCall(mb, method, arg);
		}

		// OnTransformParentChanged to the scripts of a moved tree.
		internal static void ParentChanged(List<KeyValuePair<GameObject, bool>> tree)
		{
			foreach (var kv in tree)
			{
				if (kv.Key.m_Destroyed || kv.Key.m_IsAsset || !kv.Key.activeInHierarchy) continue;
				foreach (Component c in kv.Key.m_Components.ToArray())
					if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed && Messages.Has(mb, "OnTransformParentChanged")) Messages.Lifecycle(mb, "OnTransformParentChanged");
			}
		}

		static void CallAll(string method)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled) Messages.Lifecycle(mb, method);
		}

		// Destroys everything and clears time, PlayerPrefs in memory, scenes and queues (for tests).
		public static void Reset()
		{
			foreach (GameObject go in s_GameObjects.ToArray())
				if (!go.m_Destroyed && go.transform.m_Parent == null) DestroyNow(go);
			s_GameObjects.Clear();
			s_Behaviours.Clear();
			s_PendingStart.Clear();
			s_DestroyQueue.Clear();
			s_DestroyTimers.Clear();
			s_Operations.Clear();
			lock (s_PostLock) s_Posted.Clear();
			Coroutines.Clear();
			Invoker.Clear();
			Time.Reset();
			PlayerPrefs.ResetMemory();
			SceneManager.Reset();
			Resources.ResetRegistered();
			Application.ResetState();
			Input.Reset();
		}

		internal static void RegisterGameObject(GameObject go) => s_GameObjects.Add(go);
		// Lists of engine objects are searched by reference (a destroyed object equals null, and any other destroyed one).
		internal static void RemoveRef<T>(List<T> list, T item) where T : class
		{
			for (int i = 0; i < list.Count; i++)
				if (ReferenceEquals(list[i], item)) { list.RemoveAt(i); return; }
		}
		internal static int MainThreadId { get; private set; } = -1;
		internal static GameObject[] LiveGameObjects() => s_GameObjects.ToArray();
		internal static void AddOperation(AsyncOperation op) => s_Operations.Add(op);

		internal static int RootIndex(Transform t)
		{
			int i = 0;
			foreach (GameObject go in s_GameObjects)
			{
				if (go.m_Transform.m_Parent != null || go.m_Scene != t.m_GameObject.m_Scene) continue;
				if (go.m_Transform == t) return i;
				i++;
			}
			return -1;
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (GameObject go in s_GameObjects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) { yield return go; continue; }
				foreach (Component c in go.m_Components.ToArray())
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// A script was added: Awake (and OnEnable) now if the object is active; Start before its first Update.
		internal static void Added(MonoBehaviour mb)
		{
			if (mb.m_GameObject.m_IsAsset) return;
			s_Behaviours.Add(mb);
			s_PendingStart.Add(mb);
			if (!mb.m_GameObject.activeInHierarchy) return;
			Awake(mb);
			if (mb.isActiveAndEnabled) SendOnEnable(mb);
		}

		// OnEnable and OnDisable alternate: a script added while its object is being activated gets one OnEnable.
		static void SendOnEnable(MonoBehaviour mb)
		{
			if (mb.m_OnEnableSent) return;
			mb.m_OnEnableSent = true;
			Messages.Lifecycle(mb, "OnEnable");
		}

		static void SendOnDisable(MonoBehaviour mb)
		{
			if (!mb.m_OnEnableSent) return;
			mb.m_OnEnableSent = false;
			Messages.Lifecycle(mb, "OnDisable");
		}

		static void Awake(MonoBehaviour mb)
		{
			mb.m_Awoken = true;
			Messages.Lifecycle(mb, "Awake");
		}

		internal static void EnabledChanged(MonoBehaviour mb, bool wasActiveAndEnabled)
		{
			if (mb.m_GameObject == null || mb.m_GameObject.m_IsAsset) return;
			bool now = mb.isActiveAndEnabled;
			if (now == wasActiveAndEnabled) return;
			if (now)
			{
				if (!mb.m_Awoken) Awake(mb);
				SendOnEnable(mb);
			}
			else if (mb.m_Awoken) SendOnDisable(mb);
		}

		internal static List<KeyValuePair<GameObject, bool>> SnapshotActive(GameObject root)
		{
			var list = new List<KeyValuePair<GameObject, bool>>();
			Snapshot(root.transform, list);
			return list;
		}
		static void Snapshot(Transform t, List<KeyValuePair<GameObject, bool>> list)
		{
			list.Add(new KeyValuePair<GameObject, bool>(t.m_GameObject, t.m_GameObject.activeInHierarchy));
			foreach (Transform c in t.m_Children) Snapshot(c, list);
		}

		// Calls Awake/OnEnable or OnDisable on the objects whose activeInHierarchy changed since the snapshot.
		internal static void ActiveChanged(List<KeyValuePair<GameObject, bool>> before)
		{
			foreach (var kv in before)
			{
				GameObject go = kv.Key;
				if (go.m_Destroyed || go.m_IsAsset) continue;
				bool now = go.activeInHierarchy;
				if (now == kv.Value) continue;
				foreach (Component c in go.m_Components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
					if (now)
					{
						if (!mb.m_Awoken) Awake(mb);
						if (mb.isActiveAndEnabled) SendOnEnable(mb);
					}
					else
					{
						if (mb.m_Awoken && mb.m_Enabled) SendOnDisable(mb);
						Coroutines.StopAll(mb);
					}
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t > 0f) s_DestroyTimers.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			else if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null || obj.m_Destroyed) return;
			if (obj is GameObject go) { DestroyGameObject(go); return; }
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
			if (obj is Component c)
			{
				if (c is MonoBehaviour mb) Retire(mb);
				c.m_GameObject.m_Components.Remove(c);
				c.m_Destroyed = true;
				return;
			}
			if (obj is ScriptableObject)
			{
				Messages.Lifecycle(obj, "OnDisable");
				Messages.Lifecycle(obj, "OnDestroy");
			}
			obj.m_Destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			var all = new List<GameObject>();
			foreach (var kv in SnapshotActive(go)) all.Add(kv.Key);
			foreach (GameObject g in all)
				foreach (Component c in g.m_Components.ToArray())
					if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Awoken && mb.isActiveAndEnabled) SendOnDisable(mb);
			foreach (GameObject g in all)
				foreach (Component c in g.m_Components.ToArray())
					if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Awoken) Messages.Lifecycle(mb, "OnDestroy");
			Transform t = go.m_Transform;
			if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
			foreach (GameObject g in all)
			{
				foreach (Component c in g.m_Components)
				{
					if (c is MonoBehaviour mb) Forget(mb);
					c.m_Destroyed = true;
				}
				RemoveRef(s_GameObjects, g);
				g.m_Destroyed = true;
			}
		}

		// A script leaves: OnDisable, OnDestroy, no more frames, coroutines or timers.
		static void Retire(MonoBehaviour mb)
		{
			if (mb.m_Awoken && mb.isActiveAndEnabled) SendOnDisable(mb);
			if (mb.m_Awoken) Messages.Lifecycle(mb, "OnDestroy");
			Forget(mb);
		}
		static void Forget(MonoBehaviour mb)
		{
			RemoveRef(s_Behaviours, mb);
			RemoveRef(s_PendingStart, mb);
			Coroutines.StopAll(mb);
			Invoker.Cancel(mb, null);
		}

		// Takes an object tree out of the scene: a prefab-like asset for Resources.Load and Instantiate, with no frames.
		internal static void MakeAsset(GameObject go)
		{
			foreach (var kv in SnapshotActive(go))
			{
				GameObject g = kv.Key;
				g.m_IsAsset = true;
				RemoveRef(s_GameObjects, g);
				foreach (Component c in g.m_Components)
					if (c is MonoBehaviour mb) Forget(mb);
			}
			if (go.m_Transform.m_Parent != null) { go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform); go.m_Transform.m_Parent = null; }
		}
	}
}
