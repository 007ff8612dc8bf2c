/*
 * Drives every animator in anim from the number keys: 1 and 2 send "attack", 3 "recovery", 4
 * "attack_hard", 5 "hit", 7 "block", 8 "attack_long", 9 "attack_long_hard" and 0 "prepare". Key 6
 * toggles the "move" bool. The checks are independent ifs, so several keys pressed in the same
 * frame all take effect.
 */
using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class JMbattleControl_Archer : MonoBehaviour
{
	public Animator[] anim;
	/// <summary>
	/// The move state is tracked here rather than read back from the animators, and one value is
	/// written to all of them.
	/// </summary>
	private bool doMove;

	private void Start()
	{
		doMove = false;
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			for (int i = 0; i < anim.Length; i++)
			{
				anim[i].SetTrigger("attack");
			}
		}
		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			for (int j = 0; j < anim.Length; j++)
			{
				anim[j].SetTrigger("attack");
			}
		}
		if (Input.GetKeyDown(KeyCode.Alpha3))
		{
			for (int k = 0; k < anim.Length; k++)
			{
				anim[k].SetTrigger("recovery");
			}
		}
		if (Input.GetKeyDown(KeyCode.Alpha4))
		{
			for (int l = 0; l < anim.Length; l++)
			{
				anim[l].SetTrigger("attack_hard");
			}
		}
		if (Input.GetKeyDown(KeyCode.Alpha5))
		{
			for (int m = 0; m < anim.Length; m++)
			{
				anim[m].SetTrigger("hit");
			}
		}
		if (Input.GetKeyDown(KeyCode.Alpha6))
		{
			doMove = !doMove;
			if (doMove)
			{
				for (int n = 0; n < anim.Length; n++)
				{
					anim[n].SetBool("move", true);
				}
			}
			else
			{
				for (int num = 0; num < anim.Length; num++)
				{
					anim[num].SetBool("move", false);
				}
			}
		}
		if (Input.GetKeyDown(KeyCode.Alpha7))
		{
			for (int num2 = 0; num2 < anim.Length; num2++)
			{
				anim[num2].SetTrigger("block");
			}
		}
		if (Input.GetKeyDown(KeyCode.Alpha8))
		{
			for (int num3 = 0; num3 < anim.Length; num3++)
			{
				anim[num3].SetTrigger("attack_long");
			}
		}
		if (Input.GetKeyDown(KeyCode.Alpha9))
		{
			for (int num4 = 0; num4 < anim.Length; num4++)
			{
				anim[num4].SetTrigger("attack_long_hard");
			}
		}
		if (Input.GetKeyDown(KeyCode.Alpha0))
		{
			for (int num5 = 0; num5 < anim.Length; num5++)
			{
				anim[num5].SetTrigger("prepare");
			}
		}
	}
}
