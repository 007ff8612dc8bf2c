using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives every animator in anim from the number keys: 1 "summon", 2 "attack", 3 "recovery", 4
/// "attack_hard", 7 "block" and 8 "prepare". Key 6 flips doMove and writes it to the "move" bool.
/// Key 5 is checked but its branch has no body, so pressing it changes nothing.
/// </summary>
public class JMbattleControl_Spear : MonoBehaviour
{
	public Animator[] anim;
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
				anim[i].SetTrigger("summon");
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
		}
		if (Input.GetKeyDown(KeyCode.Alpha6))
		{
			// The move state lives in this component, so the toggle and the animators only match
			// while nothing else sets "move".
			doMove = !doMove;
			if (doMove)
			{
				for (int m = 0; m < anim.Length; m++)
				{
					anim[m].SetBool("move", true);
				}
			}
			else
			{
				for (int n = 0; n < anim.Length; n++)
				{
					anim[n].SetBool("move", false);
				}
			}
		}
		if (Input.GetKeyDown(KeyCode.Alpha7))
		{
			for (int num = 0; num < anim.Length; num++)
			{
				anim[num].SetTrigger("block");
			}
		}
		if (Input.GetKeyDown(KeyCode.Alpha8))
		{
			for (int num2 = 0; num2 < anim.Length; num2++)
			{
				anim[num2].SetTrigger("prepare");
			}
		}
	}
}
