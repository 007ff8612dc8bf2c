/*
 * Counts down to a server-time deadline. Init stores the two handlers and the end time, enables
 * the component and computes once; Update then recomputes about once per second unless a scene
 * change is in progress. Each pass reports the remaining seconds, clamped at 0, to the change
 * handler, and on reaching 0 the component disables itself and calls the completion handler.
 */
using UnityEngine;

public class RemainTimeListener : MonoBehaviour
{
	public delegate void OnChanged_Delegate(double _remain_reset_time);

	public delegate void OnComplete_Delegate();

	private const float UPDATE_TICK = 1f;

	[SerializeField]
	private double m_CurrentRemainTime;

	private float m_LastUpdateTime;

	private int end_time;

	private OnChanged_Delegate m_Changed_Handler;

	private OnComplete_Delegate m_Complete_Handler;

	private void Update()
	{
		if (!SoulzMain.IsChangingScene() && Time.time - m_LastUpdateTime >= 1f)
		{
			UpdateProcess();
		}
	}

	public void Init(OnChanged_Delegate _on_changed_handler, OnComplete_Delegate _on_complete_handler, int end_time)
	{
		m_Changed_Handler = _on_changed_handler;
		m_Complete_Handler = _on_complete_handler;
		this.end_time = end_time;
		// Re-enabling lets the same component restart after it has completed or been stopped.
		base.enabled = true;
		UpdateProcess();
	}

	public void Stop()
	{
		base.enabled = false;
	}

	public double GetCurrentRemainTime()
	{
		return m_CurrentRemainTime;
	}

	public void UpdateProcess()
	{
		if (base.enabled && SoulzData.mainData != null)
		{
			m_LastUpdateTime = Time.time;
			// With end_time 1000 and server time 940 this reports 60; at 1005 it reports 0 and
			// completes.
			m_CurrentRemainTime = (double)end_time - SoulzData.ServerTimeSeconds;
			if (m_CurrentRemainTime <= 0.0)
			{
				m_CurrentRemainTime = 0.0;
			}
			if (m_Changed_Handler != null)
			{
				m_Changed_Handler(m_CurrentRemainTime);
			}
			if (m_CurrentRemainTime <= 0.0)
			{
				OnComplete();
			}
		}
	}

	private void OnComplete()
	{
		// Disabling first stops Update from calling the completion handler again on later frames.
		base.enabled = false;
		if (m_Complete_Handler != null)
		{
			m_Complete_Handler();
		}
	}
}
