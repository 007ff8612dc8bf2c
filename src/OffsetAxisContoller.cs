/*
 * Builds a tilt-driven camera offset. Each frame adds device acceleration to headPos, clamps x and
 * z to ±5, adds kinectHeadOffset and scales each axis by multiply. The result, added to the start
 * position, is written to the OffsetAxis component's camPos.
 */
using UnityEngine;

public class OffsetAxisContoller : MonoBehaviour {

	public Vector3 headPos = Vector3.zero;
	public Vector3 kinectHeadOffset = Vector3.zero;
	public Vector3 multiply = Vector3.one;
	private Vector3 camPosOri = Vector3.zero;

	void Start () {
		this.camPosOri = this.transform.position;
	}
	
	// Update is called once per frame
	void Update () {


		float max = 5f;
		headPos.x += Input.acceleration.x;
		// The 0.3 bias means a z acceleration of -0.3 adds nothing; -1 adds 0.7.
		headPos.z += -(Input.acceleration.z + 0.3f);

		if (headPos.x>max)
		{
			headPos.x = max;
		}

		if (headPos.x<-max)
		{
			headPos.x = -max;
		}

		if (headPos.z>max)
		{
			headPos.z = max;
		}
		
		if (headPos.z<-max)
		{
			headPos.z = -max;
		}

		Vector3 camOffset = headPos + kinectHeadOffset;
		camOffset.x *= this.multiply.x;
		camOffset.y *= this.multiply.y;
		camOffset.z *= this.multiply.z;

		this.GetComponent<OffsetAxis> ().camPos = this.camPosOri + camOffset;
	}
}
