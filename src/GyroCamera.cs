/*
 * Turns the object's local rotation with device tilt, damped and eased. Set turns the gyroscope on
 * after an optional delay through Invoke. _SetOn then stores the current rotation as the base and
 * zeroes gyroOriginRot.w, so the next Update takes the live reading as its reference. Each Update
 * measures the turn from that reference, scales it, smooths it into prevRot and applies it on top
 * of originRot.
 */
using UnityEngine;
using UnityEngine.UI;

public class GyroCamera : MonoBehaviour 
{
	public Vector3 originRot;
	
	public Quaternion rotDiff;
	public Quaternion prevRot;
	public Quaternion gyroOriginRot;
	
    public static GyroCamera instance;

    bool isSamsung;
    
    // Use this for initialization
    void Start () {
        instance = this;
        Set(true, 0);
	}

    private void OnEnable()
    {
        instance = this;
        Set(true, 0);
    }

    private void OnDisable()
    {
        instance = null;
        Set(false, 0);
    }

    public void Set(bool on, float delay)
    {    
        // Cancelling first keeps the calls from Start and OnEnable from stacking two pending
        // _SetOn runs.
        CancelInvoke("_SetOn");
        if( on )
        {
            Invoke("_SetOn", delay);
        }
        else
        {
            Input.gyro.enabled = false;
        }
    }

    private void _SetOn()
    {
        Input.gyro.enabled = true;
        originRot = transform.localRotation.eulerAngles;       
        gyroOriginRot.w = 0;
    }

    public float gyroPower = 0.5f;
    public float angle;
    public float speedDown = 1;
    public Vector3 editGyro;
	
	void Update()
	{    
		if(!Input.gyro.enabled || (!SystemInfo.supportsGyroscope && Application.platform != RuntimePlatform.WindowsEditor)) return;
			
		Quaternion nextRot = GetGyroRotation();
		
		if(gyroOriginRot.w == 0)
		{
            if (nextRot.w != 0)
                gyroOriginRot = nextRot;
		}
		else
		{
			rotDiff = nextRot * Quaternion.Inverse(gyroOriginRot);
            rotDiff.ToAngleAxis(out angle, out var euler);

            // Angles over 180 are shrunk toward 360 instead: 300 with gyroPower 0.5 and speedDown
            // 1 gives 360 − 30 = 330, while 40 gives 20.
            if( angle > 180 )
			{
				angle = 360 - ((360 - angle) * gyroPower * speedDown);
			}
			else
			{
				angle *= gyroPower * speedDown;
			}
			
			euler = Quaternion.Inverse(gyroOriginRot) * euler;

            Quaternion rot = Quaternion.AngleAxis(angle, euler);	
			
			float t = Mathf.Min(Time.deltaTime * 9, 1);				
			prevRot = Quaternion.Slerp(prevRot, rot, t);
			
			Quaternion final = Quaternion.Euler(originRot) * prevRot;

            Vector3 angleEuler = final.eulerAngles;
            // Euler x between 180 and 354 is clamped to 354, which limits tilt on that side to 6
            // degrees.
            if (angleEuler.x > 180 && angleEuler.x < 360 - 6)
            {
                angleEuler.x = 360 - 6;
                final = Quaternion.Euler(angleEuler);
            }

            transform.localRotation = final;
			
			// The reference drifts slowly toward the live reading, so a steady pose recentres the
			// view over a few seconds.
			t = Mathf.Min(Time.deltaTime*0.75f, 1);			
			gyroOriginRot = Quaternion.Slerp(gyroOriginRot, nextRot, t);
		}
	}

    public Quaternion GetGyroRotation()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            return Quaternion.Euler(editGyro);
        }

        return Input.gyro.attitude *
        Quaternion.AngleAxis(180f, Vector3.up) *
        Quaternion.AngleAxis(180f, Vector3.left);
    }
}
