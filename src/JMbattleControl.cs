using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// While the left mouse button is pressed, sets the "attack" bool on six animators, and it clears
/// that bool when the button is released. On each press it also fires effect effectID at this
/// object's position through the EffectInstance singleton, unless effectID is 0.
/// </summary>
public class JMbattleControl : MonoBehaviour
{
	public BoxCollider Ground;
	public Animator anim1;
	public Animator anim2;
	public Animator anim3;
	public Animator anim4;
	public Animator anim5;
	public Animator anim6;
	public int effectID = 60;

	private void Start()
	{
	}

	private void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			anim1.SetBool("attack", true);
			anim2.SetBool("attack", true);
			anim3.SetBool("attack", true);
			anim4.SetBool("attack", true);
			anim5.SetBool("attack", true);
			anim6.SetBool("attack", true);
			if (effectID != 0)
			{
				SingletonDestroy<EffectInstance>.Instance.FireWorld(effectID, base.transform.position, default(Quaternion));
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			anim1.SetBool("attack", false);
			anim2.SetBool("attack", false);
			anim3.SetBool("attack", false);
			anim4.SetBool("attack", false);
			anim5.SetBool("attack", false);
			anim6.SetBool("attack", false);
		}
	}
}
