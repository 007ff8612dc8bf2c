/*
 * Plays a spinning-coin animation on a UI Image by cycling m_sprites for numberOfTurn passes and
 * fading the colour from from to to. Init shows the first sprite in the end colour. Play restarts
 * two coroutines, one for frames and one for colour, and the sprite coroutine ends on m_sprites[0]
 * while the colour coroutine ends on to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class JMSpinCoinSprite : MonoBehaviour
{
	private int index;
	private Coroutine m_coSprite;
	private Coroutine m_coColor;
	public List<Sprite> m_sprites = new List<Sprite>();
	public float secondForFrame = 0.033f;
	public int numberOfTurn = 4;
	public Color from = Color.white;
	public Color to = Color.white;
	public float colorDuration = 1f;

	public void Init()
	{
		GetComponent<Image>().color = to;
		GetComponent<Image>().sprite = m_sprites[0];
		index = 0;
	}

	public void Play()
	{
		// StartCoroutine needs an active object, so Play does nothing while the object is
		// inactive.
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		if (m_coSprite != null)
		{
			StopCoroutine(m_coSprite);
		}
		m_coSprite = StartCoroutine(coPlaySprite());
		if (m_coColor != null)
		{
			StopCoroutine(m_coColor);
		}
		m_coColor = StartCoroutine(coPlayColor());
	}

	private IEnumerator coPlaySprite()
	{
		if (m_sprites.Count <= 0)
		{
			yield break;
		}
		float nextTime = Time.time;
		Image img = GetComponent<Image>();
		int remainingTurn = numberOfTurn - 1;
		while (remainingTurn >= 0)
		{
			float overTime = Time.time - nextTime;
			// Each pass shows frames for a longer time: with 0.033 and 4 passes the frame time is
			// 0.033, 0.066, 0.099 and then 0.132 s.
			float newFPS = secondForFrame * (float)(numberOfTurn - remainingTurn);
			do
			{
				index++;
				if (index >= m_sprites.Count)
				{
					index = 0;
					remainingTurn--;
					newFPS = secondForFrame * (float)(numberOfTurn - remainingTurn);
				}
				// overTime is the lateness of this wake-up; frames whose whole time fits inside it
				// are skipped, and only what is left is waited for.
				if (newFPS <= overTime)
				{
					overTime -= newFPS;
				}
			}
			while (newFPS <= overTime);
			img.sprite = m_sprites[index];
			newFPS -= overTime;
			nextTime = Time.time + newFPS;
			yield return new WaitForSeconds(newFPS);
		}
		img.sprite = m_sprites[0];
	}

	private IEnumerator coPlayColor()
	{
		Image img = GetComponent<Image>();
		float endTime = Time.time + colorDuration;
		while (endTime > Time.time)
		{
			// The blend weight is the sine of the remaining fraction, so it starts near sin(1) ≈
			// 0.84 toward from and falls to 0.
			float value = Mathf.Sin((endTime - Time.time) / colorDuration);
			img.color = Color.Lerp(to, from, value);
			yield return null;
		}
		img.color = to;
	}
}
