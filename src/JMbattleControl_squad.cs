using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fires effect effectID at this object's position through the EffectInstance singleton on each
/// left mouse press, unless effectID is 0.
/// </summary>
public class JMbattleControl_squad : MonoBehaviour
{
	public int effectID = 60;

	private void Start()
	{
	}

	private void Update()
	{
		if (Input.GetMouseButtonDown(0) && effectID != 0)
		{
			SingletonDestroy<EffectInstance>.Instance.FireWorld(effectID, base.transform.position, default(Quaternion));
		}
	}
}
