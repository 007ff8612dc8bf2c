/*
 * Each frame sets the material's _CamDir to the unit direction toward lightPostion, rotated into
 * the object's local frame.
 */
using UnityEngine;

public class MobileToonCenterScript : MonoBehaviour {

	public Vector3 lightPostion = new Vector3 (0, 400, 0);
	void Start () {

	
	}
	

	void Update () {

		GetComponent<Renderer> ().material.SetVector ("_CamDir",
		                                               Quaternion.Inverse (transform.rotation) * (lightPostion - transform.position).normalized);
	}
}
