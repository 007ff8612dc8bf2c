// Stands in for the engine (Unity): the prefab asset. The engine's prefab format is not read here: a prefab is a text
// file (.prefab), one line per object, its indentation giving its depth, "name" or "name: Type, Type" (component types
// by full name, or by name in UnityEngine or UnityEngine.UI, or by name in no namespace), e.g.
//   UILoginPanel: UILoginPanel
//   	Ver: Text
//   	TouchButton
//   		click_size: UISoulzButton
// Every object is a UI object (RectTransform). The tree is an asset: no Awake, no frames, until it is instantiated.
// A saved field (or property) that only the prefab sets is a line "@Type.field = value" under its object: a number, word or
// text; a vector by its numbers separated by commas (e.g. a RectTransform's sizeDelta); for an object of the prefab its
// path from the root ("." the root); for other engine assets (a clip, a material), which are art, the name of a blank
// one; "null" for none; a list of them separated by commas.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class PrefabText
	{
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		static bool s_ReferencesLoaded;

		public static GameObject Parse(string text, string source)
		{
			GameObject root = null;
			var stack = new List<KeyValuePair<int, Transform>>();
			var components = new List<KeyValuePair<GameObject, string[]>>();
			var settings = new List<KeyValuePair<GameObject, string>>();
			foreach (string raw in text.TrimStart('\uFEFF').Replace("\r", "").Split('\n'))
			{
				string line = raw.TrimEnd();
				if (line.Trim().Length == 0) continue;
				int indent = line.Length - line.TrimStart().Length;
				line = line.Trim();
				if (line.StartsWith("@"))
				{
					while (stack.Count > 0 && stack[stack.Count - 1].Key >= indent) stack.RemoveAt(stack.Count - 1);
					settings.Add(new KeyValuePair<GameObject, string>(stack[stack.Count - 1].Value.gameObject, line.Substring(1)));
					continue;
				}
				int colon = line.IndexOf(':');
				string name = (colon < 0 ? line : line.Substring(0, colon)).Trim();
				var go = new GameObject(name, typeof(RectTransform));
				while (stack.Count > 0 && stack[stack.Count - 1].Key >= indent) stack.RemoveAt(stack.Count - 1);
				if (stack.Count > 0) go.transform.SetParent(stack[stack.Count - 1].Value, false);
				else if (root == null) root = go;
				else throw new FormatException(source + ": more than one root object (" + name + ")");
				stack.Add(new KeyValuePair<int, Transform>(indent, go.transform));
				if (colon >= 0) components.Add(new KeyValuePair<GameObject, string[]>(go, line.Substring(colon + 1).Split(',')));
			}
			if (root == null) throw new FormatException(source + ": no object");
			// An asset before its components come: they get no Awake until a copy is made.
			EngineLoop.MakeAsset(root);
			foreach (var kv in components)
				foreach (string typeName in kv.Value)
				{
					if (typeName.Trim().Length == 0) continue;
					Type type = FindType(typeName.Trim());
					if (type == null) Debug.LogError(source + ": the component " + typeName.Trim() + " of " + kv.Key.name + " is missing");
					else kv.Key.AddComponent(type);
				}
			foreach (var kv in settings)
				Set(root, kv.Key, kv.Value, source);
			return root;
		}

		static void Set(GameObject root, GameObject go, string setting, string source)
		{
			const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
			int eq = setting.IndexOf('='), dot = setting.LastIndexOf('.', eq < 0 ? setting.Length - 1 : eq);
			Type type = dot < 0 ? null : FindType(setting.Substring(0, dot).Trim());
			Component c = type == null ? null : go.GetComponent(type);
			string member = eq < 0 ? null : setting.Substring(dot + 1, eq - dot - 1).Trim();
			System.Reflection.FieldInfo field = c == null || eq < 0 ? null : type.GetField(member, flags);
			System.Reflection.PropertyInfo property = c == null || eq < 0 || field != null ? null : type.GetProperty(member, flags);
			if (field == null && (property == null || !property.CanWrite)) { Debug.LogError(source + ": " + go.name + " has no field for " + setting); return; }
			string value = setting.Substring(eq + 1).Trim();
			Type ft = field != null ? field.FieldType : property.PropertyType, element = ft.IsArray ? ft.GetElementType() : ft.IsGenericType ? ft.GetGenericArguments()[0] : null;
			object set;
			if (element == null) set = Value(root, ft, value);
			else
			{
				var items = new List<object>();
				foreach (string v in value.Split(',')) items.Add(Value(root, element, v.Trim()));
				Array array = Array.CreateInstance(element, items.Count);
				for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
				set = ft.IsArray ? (object)array : Activator.CreateInstance(ft, array);
			}
			if (field != null) field.SetValue(c, set);
			else property.SetValue(c, set);
		}

		// A number, word or text; a vector by its numbers separated by commas; an object of the prefab by its path; other
		// engine assets (a clip, a material) are art: a blank one of that name.
		static object Value(GameObject root, Type type, string value)
		{
			if (type == typeof(Vector2))
			{
				string[] xy = value.Split(',');
				return new Vector2(float.Parse(xy[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(xy[1], System.Globalization.CultureInfo.InvariantCulture));
			}
			if (!typeof(Object).IsAssignableFrom(type))
				return type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
			if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type) && value != "null")
			{
				foreach (var ctor in type.GetConstructors())
					if (Array.TrueForAll(ctor.GetParameters(), p => !p.ParameterType.IsValueType))
					{
						var art = (Object)ctor.Invoke(new object[ctor.GetParameters().Length]);
						art.name = value;
						return art;
					}
			}
			Transform t = value == "." ? root.transform : root.transform.Find(value);
			if (t == null) return null;
			return type == typeof(GameObject) ? (object)t.gameObject : type == typeof(Transform) ? t : t.GetComponent(type);
		}

		static Type FindType(string name)
		{
			Type found;
			if (s_Types.TryGetValue(name, out found)) return found;
			string[] fullNames = { name, "UnityEngine." + name, "UnityEngine.UI." + name };
			foreach (string fullName in fullNames)
			{
				foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type t = asm.GetType(fullName, false);
					if (t != null && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
				}
				if (found != null) break;
			}
			if (found == null && !s_ReferencesLoaded)
			{
				// A type of an assembly that nothing has loaded yet: the engine knows all of the game's assemblies.
				s_ReferencesLoaded = true;
				foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
					foreach (var reference in asm.GetReferencedAssemblies())
						try { System.Reflection.Assembly.Load(reference); } catch (System.IO.IOException) { }
				return FindType(name);
			}
			if (found != null) s_Types[name] = found;
			return found;
		}
	}
}
