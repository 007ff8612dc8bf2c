using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pressing 8 starts a countdown, and once more than desiredTime seconds have passed "die" is sent
/// once to every animator in anim. A new press restarts the countdown.
/// </summary>
public class JMbattleControl_HitByLong : MonoBehaviour
{
	public Animator[] anim;
	public float desiredTime = 1f;
	private bool doCheckTime;
	private float elapsedTime;

	private void Start()
	{
	}

	private void Update()
	{
		if (doCheckTime)
		{
			elapsedTime += Time.deltaTime;
			if (elapsedTime > desiredTime)
			{
				for (int i = 0; i < anim.Length; i++)
				{
					anim[i].SetTrigger("die");
				}
				doCheckTime = false;
				elapsedTime = 0f;
			}
		}
		if (Input.GetKeyDown(KeyCode.Alpha8))
		{
			elapsedTime = 0f;
			doCheckTime = true;
		}
	}
}
