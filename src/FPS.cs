/*
 * Counts frames over each one-second window and writes "N FPS" with the screen size and allocated
 * memory to the Text on the same object. Start must run first so that the Text is found.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour
{
	private const float fpsMeasurePeriod = 1f;
	private int m_FpsAccumulator = 0;
	private float m_FpsNextPeriod = 0;
    private int m_CurrentFps = 0;

	void Start()
	{
		m_FpsNextPeriod = Time.realtimeSinceStartup + fpsMeasurePeriod;
        m_GuiText = GetComponent<Text>();
	}

	void Update()
	{
		// count frames.
		m_FpsAccumulator++;

		// store last result and reset.
		if (Time.realtimeSinceStartup > m_FpsNextPeriod)
		{
			// Because the period is 1s, the frame count is the rate. For example, 58 frames gives
			// 58.
			m_CurrentFps = (int)(m_FpsAccumulator / fpsMeasurePeriod);
			m_FpsAccumulator = 0;
			// Advances the window by exactly one second, which matches fpsMeasurePeriod only while
			// it is 1.
			m_FpsNextPeriod++;

            m_GuiText.text = string.Format(display, m_CurrentFps) + " "
                + Screen.width + " X " + Screen.height + " " + Util.ToMbStr(ProfilerEx.GetTotalAllocatedMemoryLong());

		}
	}

	const string display = "{0} FPS";
	private Text m_GuiText;
}
