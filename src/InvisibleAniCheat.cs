/*
 * While this object's renderer is off camera, moves the target transform forward and back by
 * 0.0001 units on alternate frames, so its position keeps changing with no visible shift.
 * Visibility comes from Unity's OnBecameVisible and OnBecameInvisible callbacks.
 */
using UnityEngine;

public class InvisibleAniCheat : MonoBehaviour
{
	public Transform m_targetTransform = null;

	/// <summary>
	/// Starts false, so the target is nudged every frame until the first OnBecameVisible call
	/// arrives.
	/// </summary>
	bool becaemVisible = false;

	public void SetTarget(Transform _target)
	{
		m_targetTransform = _target;
	}

	void OnBecameInvisible()
	{
		becaemVisible = false;
	}

	void OnBecameVisible()
	{
		becaemVisible = true;
	}

	bool anitemp = true;
	void Update()
	{
		if(m_targetTransform != null && becaemVisible == false)
		{
			if(anitemp == true)
			{
				m_targetTransform.position += Vector3.forward * 0.0001f;
				anitemp = false;
			}
			else
			{
				m_targetTransform.position -= Vector3.forward * 0.0001f;
				anitemp = true;
			}
		}
	}
}
