/*
 * Each frame sets the material's _CamDir to the unit direction toward the main camera, in the
 * object's local rotation frame.
 */
using UnityEngine;

public class MoblieToonScript : MonoBehaviour {


	void Start () {

		
	}
	

	void Update () {

		GetComponent<Renderer> ().material.SetVector ("_CamDir",
			                                               Quaternion.Inverse (transform.rotation) * (Camera.main.transform.position - transform.position).normalized);
	}
}
