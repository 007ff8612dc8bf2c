using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pressing the key whose name is numKey as text starts a countdown, and after desiredTime seconds
/// the trigger is sent once to every animator in anim. Pressing the key again before that restarts
/// the countdown.
/// </summary>
public class JMbattleControl_Hit : MonoBehaviour
{
	public int numKey;
	public string trigger;
	public Animator[] anim;
	public float desiredTime = 1f;
	private bool doCheckTime;
	private float elapsedTime;

	private void Start()
	{
	}

	private void Update()
	{
		// The timer runs before the key check, so the frame of the press adds no time.
		if (doCheckTime)
		{
			elapsedTime += Time.deltaTime;
			if (elapsedTime > desiredTime)
			{
				for (int i = 0; i < anim.Length; i++)
				{
					anim[i].SetTrigger(trigger);
				}
				doCheckTime = false;
				elapsedTime = 0f;
			}
		}
		// numKey 3 becomes the key name "3".
		string keyName = numKey.ToString();
		if (Input.GetKeyDown(keyName))
		{
			elapsedTime = 0f;
			doCheckTime = true;
		}
	}
}
