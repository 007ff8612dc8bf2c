using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// For each key "0" up to number - 1, a press reloads the tables through InitTable.TableLoad, then
/// fires effectNum at that index at target, plays the camera clip at that index and sends the hero
/// trigger at that index to every hero animator.
/// </summary>
public class JMeffectTester : MonoBehaviour
{
	public int number;
	public Vector3 target;
	public Animation cameraAnim;
	public string[] cameraAnimName;
	public Animator[] heroAnim;
	public string[] heroAnimName;
	public int[] effectNum;

	private void Start()
	{
	}

	private void Update()
	{
		for (int i = 0; i < number; i++)
		{
			string keyName = i.ToString();
			if (Input.GetKeyDown(keyName))
			{
				// The tables are loaded before the effect fires, and this happens on every press.
				InitTable.TableLoad();
				// Each array is bounds-checked separately, so one key may fire an effect without a
				// camera clip or a hero trigger.
				if (i < effectNum.Length)
				{
					SingletonDestroy<EffectInstance>.Instance.FireWorld(effectNum[i], target, default(Quaternion));
				}
				if (i < cameraAnimName.Length)
				{
					cameraAnim.Play(cameraAnimName[i]);
				}
				if (i < heroAnimName.Length)
				{
					for (int j = 0; j < heroAnim.Length; j++)
					{
						heroAnim[j].SetTrigger(heroAnimName[i]);
					}
				}
			}
		}
	}
}
