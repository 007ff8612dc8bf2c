// Stands in for the Edelweiss "Safe Coroutine" asset: SafeCoroutine, a coroutine run by the engine's
// coroutine runner on its MonoBehaviour that can be stopped and asked for its state. An exception
// thrown inside it (or inside an IEnumerator it yields) ends only this coroutine, is logged, and is
// kept. Yielded by another coroutine, it keeps that one waiting while it runs.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Edelweiss.Coroutine
{
	public enum SafeCoroutineState
	{
		Running,
		// Ran to its end.
		Finished,
		// Stopped, or ended by an exception.
		Terminated,
	}

	public sealed class SafeCoroutine : CustomYieldInstruction
	{
		readonly MonoBehaviour m_Owner;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		readonly UnityEngine.Coroutine m_Coroutine;
		Exception m_Exception;

		internal SafeCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Stack.Push(routine);
			State = SafeCoroutineState.Running;
			// The runner takes the first step at once, as the engine does.
			m_Coroutine = owner.StartCoroutine(Run());
			if (m_Coroutine == null && State == SafeCoroutineState.Running)
			{
				// The engine refused it (inactive or destroyed object): it never runs.
				State = SafeCoroutineState.Terminated;
			}
		}

		public SafeCoroutineState State { get; private set; }
		public bool IsRunning { get { return State == SafeCoroutineState.Running; } }
		public bool HasFinished { get { return State != SafeCoroutineState.Running; } }
		public bool ThrewException { get { return m_Exception != null; } }

		public override bool keepWaiting { get { return IsRunning; } }

		public void Stop()
		{
			if (State != SafeCoroutineState.Running)
			{
				return;
			}
			State = SafeCoroutineState.Terminated;
			if (m_Coroutine != null && m_Owner != null)
			{
				m_Owner.StopCoroutine(m_Coroutine);
			}
		}

		// Steps the routine and the IEnumerators it yields itself, so their exceptions are caught here;
		// every other yield (null, WaitForSeconds, Coroutine, a yield instruction) goes to the engine.
		IEnumerator Run()
		{
			while (State == SafeCoroutineState.Running)
			{
				IEnumerator top = m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					m_Exception = e;
					if (State == SafeCoroutineState.Running)
					{
						State = SafeCoroutineState.Terminated;
					}
					Debug.LogException(e);
					yield break;
				}
				if (State != SafeCoroutineState.Running)
				{
					yield break;
				}
				if (!moved)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0)
					{
						State = SafeCoroutineState.Finished;
						yield break;
					}
					continue;
				}
				object current = top.Current;
				IEnumerator nested = current as IEnumerator;
				if (nested != null && !(current is CustomYieldInstruction))
				{
					m_Stack.Push(nested);
					continue;
				}
				yield return current;
			}
		}
	}

	public static class Util
	{
		public static SafeCoroutine StartSafeCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			return new SafeCoroutine(owner, routine);
		}

		public static void StopSafeCoroutine(MonoBehaviour owner, SafeCoroutine coroutine)
		{
			if (coroutine != null)
			{
				coroutine.Stop();
			}
		}
	}
}
