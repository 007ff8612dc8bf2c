/*
 * Turns this transform to face target every frame, and also whenever gizmos are drawn in the
 * editor.
 */
using UnityEngine;

public class JMDirectionalLightLookAt : MonoBehaviour
{
	public Transform target;
	
	void Update () {
		transform.LookAt(target);
	}
	void OnDrawGizmos(){
		transform.LookAt(target);
	}
}
