// Stands in for the engine (Unity): the prefab asset. The engine's prefab format is not read here: a prefab is a text
// file (.prefab), one line per object, its indentation giving its depth, "name" or "name: Type, Type" (component types
// by full name, or by name in UnityEngine or UnityEngine.UI, or by name in no namespace), e.g.
//   UILoginPanel: UILoginPanel
//   	Ver: Text
//   	TouchButton
//   		click_size: UISoulzButton
// Every object is a UI object (RectTransform). The tree is an asset: no Awake, no frames, until it is instantiated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class PrefabText
	{
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		public static GameObject Parse(string text, string source)
		{
			GameObject root = null;
			var stack = new List<KeyValuePair<int, Transform>>();
			var components = new List<KeyValuePair<GameObject, string[]>>();
			foreach (string raw in text.TrimStart('\uFEFF').Replace("\r", "").Split('\n'))
			{
				string line = raw.TrimEnd();
				if (line.Trim().Length == 0) continue;
				int indent = line.Length - line.TrimStart().Length;
				line = line.Trim();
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
			return root;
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
			if (found != null) s_Types[name] = found;
			return found;
		}
	}
}
