// Stands in for the WhiteCat tween package (namespace WhiteCat): a TweenInterpolator plays when its object is
// enabled, waits its delay, then moves every tween animation on the same object (TweenAnchoredPosition) from its
// start to its end over its duration, frame by frame with Time.deltaTime.
using UnityEngine;

namespace WhiteCat
{
	/// <summary>The clock of the tweens on its object.</summary>
	public class TweenInterpolator : MonoBehaviour
	{
		public float delay;
		public float duration = 1f;

		float m_time;
		bool m_playing;

		void OnEnable()
		{
			Replay();
		}

		/// <summary>Plays again from the beginning, after the delay.</summary>
		public void Replay()
		{
			m_time = 0f;
			m_playing = true;
		}

		/// <summary>Stops and puts the animations back at their start.</summary>
		public void Restore()
		{
			m_playing = false;
			m_time = 0f;
			Sample(0f);
		}

		void Update()
		{
			if (!m_playing)
				return;
			m_time += Time.deltaTime;
			if (m_time < delay)
				return;
			float factor = duration <= 0f ? 1f : Mathf.Clamp01((m_time - delay) / duration);
			Sample(factor);
			if (factor >= 1f)
				m_playing = false;
		}

		void Sample(float factor)
		{
			foreach (TweenAnimation animation in GetComponents<TweenAnimation>())
				animation.Sample(factor);
		}
	}

	/// <summary>A value that a TweenInterpolator moves.</summary>
	public abstract class TweenAnimation : MonoBehaviour
	{
		internal abstract void Sample(float factor);
	}

	/// <summary>Moves the object's RectTransform.anchoredPosition from "from" to "to".</summary>
	public class TweenAnchoredPosition : TweenAnimation
	{
		public Vector2 from;
		public Vector2 to;

		internal override void Sample(float factor)
		{
			RectTransform rectTransform = transform as RectTransform;
			if (rectTransform != null)
				rectTransform.anchoredPosition = Vector2.Lerp(from, to, factor);
		}
	}
}
