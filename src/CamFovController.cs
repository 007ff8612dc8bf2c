/*
 * Sets a camera's field of view so that two marker transforms, placed symmetrically on the x axis,
 * fit the view from a given camera position. Init must run first to supply the markers and the
 * Camera on this object. ResetFov applies the computed value at once and disables the component.
 * SetFov only stores a target, and Update eases toward it each frame, then disables itself once it
 * arrives.
 */
using UnityEngine;

public class CamFovController : MonoBehaviour {

	Transform left;
	Transform right;
    Vector3 middlePoint;
    Vector3 setPoint;
    float distanceFromMiddlePoint;
    float distanceBetween;
    float aspectRatio;
    /// <summary>
    /// The screen ratio is capped here, so wider screens compute the same FOV as 16:9.
    /// </summary>
    float aspectRatio_Max = 16f / 9f;
    float fovDistanceOffset;
    

    Camera cam;
    float targetFov;
	
	public void Init ( GameObject _left , GameObject _right ){
        left = _left.transform;
        right = _right.transform;
        cam = gameObject.GetComponent<Camera>();
    }
	
	/// <summary>
	/// Leaves the component enabled when a marker is missing, so Update can still run and will
	/// disable it.
	/// </summary>
	public void ResetFov ( Vector3 _setPosition ,float _fovDistanceOffset ) {
        enabled = true;
        fovDistanceOffset = _fovDistanceOffset;
		setPoint = _setPosition;
        
		if( left == null || right == null ){
			return;
		}
		
		if( cam != null ){
            targetFov = CalFov();
			cam.fieldOfView = targetFov;
		}
        enabled = false;
	}
	
	public void SetFov ( Vector3 _setPosition ,float _fovDistanceOffset ) {
        enabled = true;
		fovDistanceOffset = _fovDistanceOffset;
		setPoint = _setPosition;
	
		if( left == null || right == null ){
			return;
		}

		if( cam != null ){
            targetFov = CalFov();
		}
	}

	/// <summary>
	/// Moves the markers as a side effect. An offset of 0 is treated as 1. Example: offset 2 and
	/// setPoint (0,0,-10) at 16:9 give a width of 4 and a distance of 10, so
	/// 0.5*4/(10*1.778)=0.1125, atan gives 0.112 rad, and the result is about 12.8 degrees.
	/// </summary>
	public float CalFov (){
        float disOffsetABS = Mathf.Abs(fovDistanceOffset);
        disOffsetABS = (disOffsetABS > 0) ? disOffsetABS : 1;
        left.position = new Vector3(-disOffsetABS, 0, 0);
        right.position = new Vector3(disOffsetABS, 0, 0);
        aspectRatio = Mathf.Min((float)Screen.width / (float)Screen.height , aspectRatio_Max);
        middlePoint = left.position + 0.5f * (right.position - left.position);
        // Only y and z of setPoint count toward the distance, because x is snapped onto the
        // midpoint.
        setPoint.x = middlePoint.x;
        distanceBetween = (right.position - left.position).magnitude;
        distanceFromMiddlePoint = (setPoint - middlePoint).magnitude;
        // Atan returns radians; the camera's field of view is in degrees.
        float newFOV = Mathf.Rad2Deg * 2.0f * Mathf.Atan(0.5f * distanceBetween / (distanceFromMiddlePoint * aspectRatio));
        
        return newFOV;
    }


	void Update () {
        if (cam != null && cam.fieldOfView != targetFov)
        {
            // Closes the gap by deltaTime times the remaining gap, so it eases out. Example: from
            // 40 toward 60 with deltaTime 0.02, it steps to 40.4.
            float calPer = targetFov - cam.fieldOfView;
            float calFov = cam.fieldOfView + (calPer * Time.deltaTime);
            // Snaps to the target when a step would overshoot it or the gap is below 0.01.
            if (targetFov > cam.fieldOfView && targetFov < calFov) {
                calFov = targetFov;
            } else if (targetFov < cam.fieldOfView && targetFov > calFov) {
                calFov = targetFov;
            } else if (Mathf.Abs(calPer) < 0.01f) {
                calFov = targetFov;
            }
            cam.fieldOfView = calFov;
        }
        else
        {
            this.enabled = false;
        }
	}
}
