/*
 * On the first Update only, replaces each local scale component with its square root, so a scale
 * of 4 becomes 2.
 */
using UnityEngine;

public class JMCorrectDoubleScaling : MonoBehaviour {

	bool corrected;

	void Start () {
	}
	
	void Update () {
		if (corrected)
			return;
		float x = transform.localScale.x;
		float y = transform.localScale.y;
		float z = transform.localScale.z;

		x = Mathf.Sqrt (x);
		y = Mathf.Sqrt (y);
		z = Mathf.Sqrt (z);

		transform.localScale = new Vector3 (x, y, z);
		corrected = true;
	}
}
