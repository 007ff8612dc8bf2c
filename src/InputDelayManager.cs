/*
 * Keeps a countdown that gates input: SetDelay starts it, Update subtracts each frame's deltaTime
 * while it is above zero, HasDelay reports whether time remains, and ClearDelay ends it early.
 * Instance is reached through SoulzMain and is null when SoulzMain does not exist.
 */
using UnityEngine;

public class InputDelayManager : MonoBehaviour
{
	public static InputDelayManager Instance
	{
		get{ return SoulzMain.Instance == null ? null : SoulzMain.Instance.m_inputDelayManager; }
	}

	[SerializeField] float m_delay;

	public void SetDelay(float _delay)
	{
		m_delay = _delay;
	}

	public void ClearDelay()
	{
		m_delay = 0;
	}

	public bool HasDelay()
	{
		if (m_delay > 0) return true;
		return false;
	}

	void Update ()
	{
		if (m_delay > 0)
		{
			m_delay -= Time.deltaTime;
		}
	}
}
