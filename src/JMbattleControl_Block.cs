using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sends the "block" trigger to every animator in anim when the 8 key is pressed.
/// </summary>
public class JMbattleControl_Block : MonoBehaviour
{
	public Animator[] anim;

	private void Start()
	{
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Alpha8))
		{
			for (int i = 0; i < anim.Length; i++)
			{
				anim[i].SetTrigger("block");
			}
		}
	}
}
