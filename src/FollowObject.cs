/*
 * Keeps this object at a target's world position plus an offset. Init stores the target and places
 * it at once, then LateUpdate repeats the placement each frame, after targets have moved in
 * Update.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour
{

	private Transform m_This;
	private Transform m_Target;
	public Vector3 offset = Vector3.zero;

	//Target 타겟의 transform 위치로 이동시킨다.
	public void Init(GameObject target, Vector3 offset)
	{
		m_This = this.transform;
		m_Target = target.transform;
		this.offset = offset;

		this.UpdatePosition ();
	}

	// Update is called once per frame
	public void UpdatePosition()
	{
		// Before Init, or once the target is destroyed, this returns without moving anything.
		if ((m_This == null) || (m_Target == null))
			return;

		m_This.position = this.m_Target.transform.position + offset;

	}
	public void LateUpdate()
	{
		this.UpdatePosition ();
	}

}
