// Stands in for the engine (Unity): UnityEngine.Events — UnityAction delegates and UnityEvent, whose Invoke calls its listeners in the order added.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase<TAction> where TAction : System.Delegate
	{
		protected readonly List<TAction> m_Listeners = new List<TAction>();

		public void AddListener(TAction call) { if (call != null) m_Listeners.Add(call); }
		// Removes every registration of the call, as the engine does.
		public void RemoveListener(TAction call) { m_Listeners.RemoveAll(c => c.Equals(call)); }
		public void RemoveAllListeners() { m_Listeners.Clear(); }
		// a copy, so a listener may add or remove listeners while the event runs
		protected TAction[] Snapshot() { return m_Listeners.ToArray(); }
	}

	public class UnityEvent : UnityEventBase<UnityAction>
	{
		public void Invoke() { foreach (UnityAction a in Snapshot()) a(); }
	}

	public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
	{
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); }
	}
}
