/*
 * Sends a trigger name to the assigned Animator, and does nothing when no Animator is assigned.
 */
using UnityEngine;

public class JMAnimatorTrigger : MonoBehaviour {

	public Animator anim;

	void setTrigger( string trigger ) {
		if( anim != null ) {
			anim.SetTrigger ( trigger );
		}
	}
}
