// Stands in for the engine (Unity): calls script methods by name (Awake, Update, SendMessage, Invoke...) as the engine does:
// public or private, declared on the class or inherited; found once per type and name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

		// [0] = the method without parameters, [1] = the one with one parameter.
		static MethodInfo[] Lookup(Type type, string name)
		{
			lock (s_Cache)
			{
				if (s_Cache.TryGetValue((type, name), out var found)) return found;
				var m = new MethodInfo[2];
				for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				{
					foreach (MethodInfo mi in t.GetMethods(Flags))
					{
						if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
						int n = mi.GetParameters().Length;
						if (n < 2 && m[n] == null) m[n] = mi;
					}
				}
				s_Cache[(type, name)] = m;
				return m;
			}
		}

		public static bool Has(Object target, string name)
		{
			var m = Lookup(target.GetType(), name);
			return m[0] != null || m[1] != null;
		}

		public static object Call(Object target, string name, object arg, bool withArg, out bool found)
		{
			var m = Lookup(target.GetType(), name);
			MethodInfo mi = withArg && arg != null && m[1] != null ? m[1] : m[0] ?? m[1];
			found = mi != null;
			if (mi == null) return null;
			object[] args = null;
			if (mi.GetParameters().Length == 1)
			{
				Type pt = mi.GetParameters()[0].ParameterType;
				args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try { return mi.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
			catch (ArgumentException e) { Debug.LogException(e, target); }
			return null;
		}

		public static bool TryCall(Object target, string name, object arg)
		{
			Call(target, name, arg, true, out bool found);
			return found;
		}

		// A lifecycle call (Awake, Start, Update...) without arguments; returns what the method returned.
		public static object Lifecycle(Object target, string name)
		{
			var m = Lookup(target.GetType(), name);
			if (m[0] == null) return null;
			try { return m[0].Invoke(target, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
			return null;
		}
	}
}
