// Stands in for the uGUI tween asset whose types live in namespace UnityEngine.UI (NGUI-style tweeners): a tween
// runs while enabled, waits its delay, then moves its factor 0..1 over its duration each frame (Time.deltaTime)
// and applies it; a Once tween stops and disables itself at the end, a Loop tween starts over.
namespace UnityEngine.UI
{
	public abstract class TweenMain : MonoBehaviour
	{
		public enum Style
		{
			Once,
			Loop,
		}

		public Style style = Style.Once;
		public float delay = 0f;
		public float duration = 1f;

		float m_factor;
		float m_direction = 1f;	// 1 forward, -1 reverse
		bool m_started;
		float m_startTime;

		/// <summary>Where the tween is, 0 at the start and 1 at the end.</summary>
		public float tweenFactor
		{
			get { return m_factor; }
			set { m_factor = Mathf.Clamp01(value); }
		}

		protected void Start()
		{
			Update();
		}

		protected void Update()
		{
			float delta = Time.deltaTime;
			float time = Time.time;
			if (!m_started)
			{
				delta = 0f;
				m_started = true;
				m_startTime = time + delay;
			}
			if (time < m_startTime)
				return;

			m_factor += duration == 0f ? m_direction : m_direction * delta / duration;

			if (style == Style.Loop)
			{
				if (m_factor > 1f)
					m_factor -= Mathf.Floor(m_factor);
				else if (m_factor < 0f)
					m_factor -= Mathf.Floor(m_factor);
			}

			if (style == Style.Once && (duration == 0f || m_factor > 1f || m_factor < 0f))
			{
				m_factor = Mathf.Clamp01(m_factor);
				OnUpdate(m_factor);
				enabled = false;
			}
			else
			{
				OnUpdate(m_factor);
			}
		}

		/// <summary>Back to the start of the current direction; the delay is waited again on the next play.</summary>
		public void ResetToBeginning()
		{
			m_started = false;
			m_factor = m_direction < 0f ? 1f : 0f;
			OnUpdate(m_factor);
		}

		public void PlayForward()
		{
			Play(true);
		}

		public void PlayReverse()
		{
			Play(false);
		}

		void Play(bool forward)
		{
			m_direction = forward ? 1f : -1f;
			enabled = true;
			Update();
		}

		/// <summary>Applies the tween at factor (0..1).</summary>
		protected abstract void OnUpdate(float factor);
	}

	/// <summary>Fades the CanvasGroup on its object from "from" to "to".</summary>
	public class TweenCGAlpha : TweenMain
	{
		public float from = 0f;
		public float to = 1f;

		CanvasGroup m_canvasGroup;

		protected override void OnUpdate(float factor)
		{
			if (m_canvasGroup == null)
				m_canvasGroup = GetComponent<CanvasGroup>();
			if (m_canvasGroup != null)
				m_canvasGroup.alpha = Mathf.Lerp(from, to, factor);
		}
	}
}
