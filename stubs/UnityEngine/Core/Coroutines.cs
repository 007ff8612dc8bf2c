// Stands in for the engine (Unity): runs coroutines across frames: null, WaitForSeconds, WaitForEndOfFrame, custom yields
// (WaitUntil, WaitWhile...), nested IEnumerators, another Coroutine and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Coroutines
	{
		static readonly List<Coroutine> s_All = new List<Coroutine>();

		public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (owner.m_Destroyed) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
			c.m_Stack.Add(routine);
			s_All.Add(c);
			c.m_Frame = Time.frameCount;
			Resume(c);
			return c;
		}

		static void Resume(Coroutine c)
		{
			while (!c.m_Done)
			{
				IEnumerator top = c.m_Stack[c.m_Stack.Count - 1];
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, c.m_Owner); Finish(c); return; }
				if (c.m_Done) return;
				if (!moved)
				{
					c.m_Stack.RemoveAt(c.m_Stack.Count - 1);
					if (c.m_Stack.Count == 0) { Finish(c); return; }
					continue;
				}
				object y = top.Current;
				c.m_Waiting = null;
				if (y is WaitForSeconds w) { c.m_Waiting = w; c.m_WaitUntil = Time.time + w.m_Seconds; }
				else if (y is YieldInstruction) c.m_Waiting = y;
				else if (y is IEnumerator e) { c.m_Stack.Add(e); continue; }
				return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.m_Waiting;
			if (endOfFrame) return w is WaitForEndOfFrame && c.m_EndFrame != Time.frameCount;
			if (w is WaitForEndOfFrame) return false;
			if (c.m_Frame == Time.frameCount) return false;
			// WaitForFixedUpdate resumes on the next frame like null, since this loop has no
			// physics step; in Unity it resumes after the next FixedUpdate.
			if (w == null || w is WaitForFixedUpdate) return true;
			if (w is WaitForSeconds) return Time.time >= c.m_WaitUntil;
			if (w is Coroutine other) return other.m_Done;
			if (w is AsyncOperation op) return op.isDone;
			return true;
		}

		// Resumes the coroutines whose wait is over (endOfFrame: those waiting for WaitForEndOfFrame).
		public static void Step(bool endOfFrame)
		{
			foreach (Coroutine c in s_All.ToArray())
			{
				if (c.m_Done) continue;
				if (!c.m_Owner) { Finish(c); continue; }
				if (!Ready(c, endOfFrame)) continue;
				c.m_Frame = Time.frameCount;
				if (endOfFrame) c.m_EndFrame = Time.frameCount;
				Resume(c);
			}
		}

		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			s_All.Remove(c);
		}

		public static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in s_All.ToArray())
				if (c.m_Owner == owner && c.m_Routine == routine) Finish(c);
		}
		public static void Stop(MonoBehaviour owner, Coroutine routine)
		{
			if (routine != null && routine.m_Owner == owner) Finish(routine);
		}
		public static void Stop(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine c in s_All.ToArray())
				if (c.m_Owner == owner && c.m_MethodName == methodName) Finish(c);
		}
		public static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_All.ToArray())
				if (ReferenceEquals(c.m_Owner, owner)) Finish(c);
		}
		public static void Clear()
		{
			foreach (Coroutine c in s_All) c.m_Done = true;
			s_All.Clear();
		}
	}

	// Invoke / InvokeRepeating timers (scaled time).
	internal static class Invoker
	{
		sealed class Entry { public MonoBehaviour Owner; public string Name; public float Time; public float Repeat; public bool Cancelled; }
		static readonly List<Entry> s_List = new List<Entry>();

		public static void Add(MonoBehaviour owner, string name, float delay, float repeat)
		{
			if (!Messages.Has(owner, name))
			{
				Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
				return;
			}
			s_List.Add(new Entry { Owner = owner, Name = name, Time = UnityEngine.Time.time + Math.Max(0f, delay), Repeat = repeat });
		}
		public static void Cancel(MonoBehaviour owner, string name)
		{
			foreach (Entry e in s_List)
				if (ReferenceEquals(e.Owner, owner) && (name == null || e.Name == name)) e.Cancelled = true;
			s_List.RemoveAll(e => e.Cancelled);
		}
		public static bool IsInvoking(MonoBehaviour owner, string name)
		{
			foreach (Entry e in s_List)
				if (!e.Cancelled && ReferenceEquals(e.Owner, owner) && (name == null || e.Name == name)) return true;
			return false;
		}
		public static void Step()
		{
			float now = UnityEngine.Time.time;
			foreach (Entry e in s_List.ToArray())
			{
				if (e.Cancelled) continue;
				if (!e.Owner) { e.Cancelled = true; continue; }
				if (now < e.Time) continue;
				if (e.Repeat > 0f) e.Time += e.Repeat; else e.Cancelled = true;
				Messages.Lifecycle(e.Owner, e.Name);
			}
			s_List.RemoveAll(e => e.Cancelled);
		}
		public static void Clear() => s_List.Clear();
	}
}
