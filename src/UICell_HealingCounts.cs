/*
 * Shows a healing amount, plays the attached tween once from its start, and hides the object again
 * after the tween's duration has passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICell_HealingCounts : MonoBehaviour
{
	private UITweenActivator m_tween;
	private Text m_healText;

	private bool is_inited = false;
	public void InitOnce()
	{
		if (is_inited)
			return;

		enabled = false;
		m_tween = gameObject.AddComponent<UITweenActivator>();
		m_tween.ResetToBeginningAll();
		// Playback is started only from Play, not by enabling the object.
		m_tween.playOnEnable = false;
		m_healText = transform.FindChild<Text>("Healing/Counts");

		is_inited = true;
	}

	public void Play(string _heal)
	{
		InitOnce();
		gameObject.SetActive(true);
		m_healText.text = _heal;
		m_tween.ResetToBeginningAll();
		m_tween.PlayForwardAll();
		this.WaitCoroutine(m_tween.GetDuration(), () => { gameObject.SetActive(false); });
	}

}
