// Stands in for the engine (Unity): Coroutine and the yield instructions a coroutine can wait on
// (the frame loop resumes them: see Coroutines.cs).
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal readonly System.Collections.Generic.List<IEnumerator> m_Stack = new System.Collections.Generic.List<IEnumerator>();
		internal object m_Waiting;
		internal float m_WaitUntil;
		internal bool m_Done;
		internal int m_Frame = -1;
		internal int m_EndFrame = -1;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_WaitUntilTime = -1f;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get
			{
				if (m_WaitUntilTime < 0f) m_WaitUntilTime = Time.realtimeSinceStartup + waitTime;
				bool wait = Time.realtimeSinceStartup < m_WaitUntilTime;
				if (!wait) m_WaitUntilTime = -1f;
				return wait;
			}
		}
		public override void Reset() { m_WaitUntilTime = -1f; }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting => !m_Predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting => m_Predicate();
	}

	// A background operation (scene or resource load); it completes at the start of a later frame.
	public class AsyncOperation : YieldInstruction
	{
		bool m_IsDone;
		bool m_AllowSceneActivation = true;
		Action<AsyncOperation> m_Completed;
		internal Action m_OnActivate;

		public bool isDone => m_IsDone;
		public float progress { get; internal set; }
		/// <summary>
		/// The priority is stored but never read here, so operations finish in the order they were
		/// queued; in Unity it orders pending async operations.
		/// </summary>
		public int priority { get; set; }
		public bool allowSceneActivation
		{
			get { return m_AllowSceneActivation; }
			set { m_AllowSceneActivation = value; }
		}
		public event Action<AsyncOperation> completed
		{
			add { if (m_IsDone) value(this); else m_Completed += value; }
			remove { m_Completed -= value; }
		}

		// Called by the frame loop; true when finished.
		internal bool Advance()
		{
			if (m_IsDone) return true;
			// Progress jumps straight to 0.9 or 1 on the first Advance, so callers never see the
			// gradual values Unity reports while loading.
			if (!m_AllowSceneActivation) { progress = 0.9f; return false; }
			m_OnActivate?.Invoke();
			progress = 1f;
			m_IsDone = true;
			var cb = m_Completed;
			m_Completed = null;
			cb?.Invoke(this);
			return true;
		}
	}
}
