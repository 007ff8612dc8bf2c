/*
 * Lets an effect object report its lifetime, computed by EffectController.CalcLifeTime on each
 * call and never cached.
 */
using UnityEngine;

public class EffectInfo : MonoBehaviour
{
	public float GetEffectLifeTime()
	{
		return EffectController.CalcLifeTime(gameObject);
	}
}
