// Stands in for the engine (Unity): GameObject, a named node of the scene tree holding components (active flags, layer, tag, Find).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal SceneData m_Scene;
		internal bool m_IsAsset;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			SetName(name);
			m_Scene = SceneManager.ActiveSceneData;
			bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
			m_Transform = (Transform)Attach(rect ? typeof(RectTransform) : typeof(Transform));
			EngineLoop.RegisterGameObject(this);
			foreach (Type t in components)
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		public Transform transform => m_Transform;
		public GameObject gameObject => this;
		/// <summary>
		/// Any int is kept as the layer here, unlike Unity, which accepts only 0 to 31 and logs an
		/// error for a layer outside that range.
		/// </summary>
		public int layer { get; set; }
		public bool isStatic { get; set; }
		/// <summary>
		/// Any string is stored as the tag here, unlike Unity, which throws a UnityException when
		/// the tag is not one defined in the project's tag list.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
		/// <summary>
		/// This stub only compares the strings, unlike Unity, which also logs an error when the tag
		/// asked for is not defined.
		/// </summary>
		public bool CompareTag(string tag) => m_Tag == tag;
		public Scene scene => new Scene(transform.root.gameObject.m_Scene);

		public bool activeSelf => m_ActiveSelf;
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf) return false;
				return !m_Destroyed;
			}
		}
		[Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed) return;
			var before = EngineLoop.SnapshotActive(this);
			m_ActiveSelf = value;
			EngineLoop.ActiveChanged(before);
		}

		internal Component Attach(Type type)
		{
			GameObject prev = Component.s_Attaching;
			Component.s_Attaching = this;
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			catch (System.Reflection.TargetInvocationException e) when (e.InnerException != null)
			{
				// A field initializer or constructor threw: the engine reports that exception, not the reflection wrapper.
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			finally { Component.s_Attaching = prev; }
			c.m_GameObject = this;
			m_Components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type componentType)
		{
			if (m_Destroyed) return null;
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform)) Transform.ReplaceWithRect(this);
				return m_Transform;
			}
			if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
			{
				Debug.LogError("Cannot add component of type " + componentType.Name);
				return null;
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			// No [DisallowMultipleComponent] check is made here, so a second component of such a
			// type is attached, unlike Unity, which refuses it and logs a message.
			Component c = Attach(componentType);
			if (c is MonoBehaviour mb) EngineLoop.Added(mb);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}
		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T t && !c.m_Destroyed) return t;
			return default(T);
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
				if (c.GetType().Name == type && !c.m_Destroyed) return c;
			return null;
		}
		public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
		public Component[] GetComponents(Type type) => Collect<Component>(type, false, false, true).ToArray();
		public T[] GetComponents<T>() => Collect<T>(typeof(T), false, false, true).ToArray();
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(Collect<T>(typeof(T), false, false, true)); }

		public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
		public Component GetComponentInChildren(Type type, bool includeInactive) { var l = Collect<Component>(type, true, false, includeInactive); return l.Count > 0 ? l[0] : null; }
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) { var l = Collect<T>(typeof(T), true, false, includeInactive); return l.Count > 0 ? l[0] : default(T); }
		public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) => Collect<Component>(type, true, false, includeInactive).ToArray();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => Collect<T>(typeof(T), true, false, includeInactive).ToArray();
		public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(Collect<T>(typeof(T), true, false, includeInactive)); }

		public Component GetComponentInParent(Type type) { var l = Collect<Component>(type, false, true, false); return l.Count > 0 ? l[0] : null; }
		public T GetComponentInParent<T>() { var l = Collect<T>(typeof(T), false, true, false); return l.Count > 0 ? l[0] : default(T); }
		public Component[] GetComponentsInParent(Type type) => Collect<Component>(type, false, true, false).ToArray();
		public T[] GetComponentsInParent<T>() => Collect<T>(typeof(T), false, true, false).ToArray();
		public T[] GetComponentsInParent<T>(bool includeInactive) => Collect<T>(typeof(T), false, true, includeInactive).ToArray();

		// Components of the given type on this object and (depth first) its children, or on it and its parents.
		List<T> Collect<T>(Type type, bool children, bool parents, bool includeInactive)
		{
			var result = new List<T>();
			if (parents)
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (includeInactive || t.m_GameObject.activeInHierarchy) t.m_GameObject.AddMatching(type, result);
			}
			else if (children) CollectChildren(m_Transform, type, includeInactive, result);
			else AddMatching(type, result);
			return result;
		}
		static void CollectChildren<T>(Transform t, Type type, bool includeInactive, List<T> result)
		{
			if (!includeInactive && !t.m_GameObject.activeInHierarchy) return;
			t.m_GameObject.AddMatching(type, result);
			foreach (Transform child in t.m_Children.ToArray()) CollectChildren(child, type, includeInactive, result);
		}
		void AddMatching<T>(Type type, List<T> result)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) result.Add((T)(object)c);
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = Send(methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			for (Transform t = m_Transform; t != null; t = t.m_Parent) any |= t.m_GameObject.Send(methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>()) any |= Messages.TryCall(mb, methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Send(string methodName, object value)
		{
			bool any = false;
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_Destroyed) any |= Messages.TryCall(mb, methodName, value);
			return any;
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') >= 0)
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string first = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in EngineLoop.LiveGameObjects())
				{
					if (go.m_Transform.m_Parent != null || go.name != first) continue;
					Transform t = slash < 0 ? go.m_Transform : go.m_Transform.Find(path.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in EngineLoop.LiveGameObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		/// <summary>
		/// A tag that is not defined gives null here (and an empty array in
		/// FindGameObjectsWithTag), unlike Unity, which throws a UnityException.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in EngineLoop.LiveGameObjects())
				if (go.m_Tag == tag && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject go in EngineLoop.LiveGameObjects())
				if (go.m_Tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
	}
}
