// Stands in for the engine (Unity): Instantiate. Copies an object tree with its components and the fields the engine
// saves (lists, arrays and [Serializable] data copied by value; references into the copied tree point at the copies;
// other references shared; UnityEvents start without runtime listeners), then the copies get Awake/OnEnable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = original.CloneMembers();
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject) { Messages.Lifecycle(copy, "Awake"); Messages.Lifecycle(copy, "OnEnable"); }
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(src.transform, map, pairs);
			root.name = src.name + "(Clone)";
			foreach (var kv in pairs) CopyFields(kv.Key, kv.Value, map);

			Transform rt = root.transform;
			if (parent != null) { rt.m_Parent = parent; parent.m_Children.Add(rt); }
			if (position.HasValue) { rt.position = position.Value; rt.rotation = rotation.Value; }
			else if (parent != null && worldSpace) { rt.position = src.transform.position; rt.rotation = src.transform.rotation; }

			foreach (var kv in pairs)
				if (kv.Value is MonoBehaviour mb) EngineLoop.Added(mb);
			return map[original];
		}

		static GameObject CopyTree(Transform st, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject sg = st.gameObject;
			GameObject g = st is RectTransform ? new GameObject(sg.name, typeof(RectTransform)) : new GameObject(sg.name);
			g.m_ActiveSelf = sg.m_ActiveSelf;
			g.layer = sg.layer;
			g.tag = sg.tag;
			g.isStatic = sg.isStatic;
			Transform t = g.transform;
			if (st is RectTransform srt) ((RectTransform)t).CopyRect(srt);
			t.m_LocalPosition = st.m_LocalPosition;
			t.m_LocalRotation = st.m_LocalRotation;
			t.m_LocalScale = st.m_LocalScale;
			map[sg] = g;
			map[st] = t;
			foreach (Component c in sg.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component copy = g.Attach(c.GetType());
				if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in st.m_Children)
			{
				GameObject cg = CopyTree(child, map, pairs);
				cg.transform.m_Parent = t;
				t.m_Children.Add(cg.transform);
			}
			return g;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				CopyDeclaredFields(t, src, dst, map, 0);
		}

		// Copies the fields declared on type t: all of them for engine types, the saved ones for scripts.
		static void CopyDeclaredFields(Type t, object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			bool engine = t.Assembly == typeof(Object).Assembly;
			foreach (FieldInfo f in t.GetFields(Flags))
			{
				if (f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
				if (!engine && !((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))) continue;
				f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
			}
		}

		// The field types the engine saves with a script (others keep the value the new script starts with).
		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			// Nested containers, such as a list of lists or a jagged array, count as saved here
			// and are copied; Unity does not serialize them, so in Unity such a field keeps the
			// value the new script starts with.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.Assembly == typeof(Object).Assembly) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || (t.Namespace ?? "").StartsWith("System")) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static bool IsUnityEvent(Type t)
		{
			for (; t != null; t = t.BaseType)
				if (t.Namespace == "UnityEngine.Events") return true;
			return false;
		}

		// Plain data the engine saves by value (a [Serializable] class or struct of the scripts, or an engine class).
		static bool IsPlainData(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsPointer) return false;
			if (t.Assembly == typeof(Object).Assembly) return t.IsClass;
			return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			// A null [Serializable] class field stays null in the copy; Unity's serializer gives
			// such a field a new instance instead.
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			Type t = value.GetType();
			if (value is Array arr)
			{
				var copy = (Array)arr.Clone();
				Type et = t.GetElementType();
				if (!et.IsPrimitive && !et.IsEnum)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map, depth), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth));
				return list;
			}
			// Every UnityEvent field gets a new, empty event, so nothing it held is copied; Unity
			// copies the listeners set in the Inspector and leaves out only those added at
			// runtime.
			if (IsUnityEvent(t)) return New(t);
			if (depth >= 7 || !IsPlainData(t)) return value;
			object dst = t.IsValueType ? value : New(t);
			for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
				CopyDeclaredFields(bt, value, dst, map, depth + 1);
			return dst;
		}

		static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}
	}
}
