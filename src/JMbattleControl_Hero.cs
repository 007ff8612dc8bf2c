using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Maps the number keys to triggers on one animator: 1 "skill_charge", 2 "die", 3 "recovery", 4
/// "skill", 5 "skill_spread", 7 "skill_splash", 8 "skill_defense", 9 "skill_agility" and 0
/// "skill_intelligence". Key 6 flips doMove and writes it to the "move" bool. Each key is checked
/// separately every frame.
/// </summary>
public class JMbattleControl_Hero : MonoBehaviour
{
	public Animator anim1;
	private bool doMove;

	private void Start()
	{
		doMove = false;
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			anim1.SetTrigger("skill_charge");
		}
		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			anim1.SetTrigger("die");
		}
		if (Input.GetKeyDown(KeyCode.Alpha3))
		{
			anim1.SetTrigger("recovery");
		}
		if (Input.GetKeyDown(KeyCode.Alpha4))
		{
			anim1.SetTrigger("skill");
		}
		if (Input.GetKeyDown(KeyCode.Alpha5))
		{
			anim1.SetTrigger("skill_spread");
		}
		if (Input.GetKeyDown(KeyCode.Alpha6))
		{
			doMove = !doMove;
			if (doMove)
			{
				anim1.SetBool("move", true);
			}
			else
			{
				anim1.SetBool("move", false);
			}
		}
		if (Input.GetKeyDown(KeyCode.Alpha7))
		{
			anim1.SetTrigger("skill_splash");
		}
		if (Input.GetKeyDown(KeyCode.Alpha8))
		{
			anim1.SetTrigger("skill_defense");
		}
		if (Input.GetKeyDown(KeyCode.Alpha9))
		{
			anim1.SetTrigger("skill_agility");
		}
		if (Input.GetKeyDown(KeyCode.Alpha0))
		{
			anim1.SetTrigger("skill_intelligence");
		}
	}
}
