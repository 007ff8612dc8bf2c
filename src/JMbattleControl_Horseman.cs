using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives every animator in anim from the number keys: 1 "summon", 2 "attack", 3 "recovery", 4
/// "block", 5 "die", 7 "hit", 9 "tactic_tactician" and 0 "tactic_commander". Keys 6 and 8 flip two
/// separate bools, "move" and "move_long", and each one's state is kept in its own field. Each key
/// is checked independently every frame.
/// </summary>
public class JMbattleControl_Horseman : MonoBehaviour
{
	public Animator[] anim;
	private bool doMove;
	private bool doMoveLong;

	private void Start()
	{
		doMove = false;
		doMoveLong = false;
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
				anim[l].SetTrigger("block");
			}
		}
		if (Input.GetKeyDown(KeyCode.Alpha5))
		{
			for (int m = 0; m < anim.Length; m++)
			{
				anim[m].SetTrigger("die");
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
				anim[num2].SetTrigger("hit");
			}
		}
		if (Input.GetKeyDown(KeyCode.Alpha8))
		{
			// This toggle is kept apart from doMove, so both bools can be true on the animators at
			// once.
			doMoveLong = !doMoveLong;
			if (doMoveLong)
			{
				for (int num3 = 0; num3 < anim.Length; num3++)
				{
					anim[num3].SetBool("move_long", true);
				}
			}
			else
			{
				for (int num4 = 0; num4 < anim.Length; num4++)
				{
					anim[num4].SetBool("move_long", false);
				}
			}
		}
		if (Input.GetKeyDown(KeyCode.Alpha9))
		{
			for (int num5 = 0; num5 < anim.Length; num5++)
			{
				anim[num5].SetTrigger("tactic_tactician");
			}
		}
		if (Input.GetKeyDown(KeyCode.Alpha0))
		{
			for (int num6 = 0; num6 < anim.Length; num6++)
			{
				anim[num6].SetTrigger("tactic_commander");
			}
		}
	}
}
