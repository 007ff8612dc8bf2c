using UnityEngine;

/// <summary>
/// Attaching this script to an object will make it always face the specified target.
/// </summary>

[AddComponentMenu("NGUI/Examples/Look At Target")]
public class LookAtTarget : MonoBehaviour
{
    public int level = 0;
    public Transform target;// Target to look at
    public float speed = 8f;// Speed of rotation

    Transform mTrans;		// Cached transform. It's faster to get than the 'transform' property

    void Start () { mTrans = transform; }

    void LateUpdate ()
    {
        if (target != null)
        {
            Vector3 dir = (target.position - mTrans.position);
            float mag = dir.magnitude;

            // LookRotation needs a nonzero direction, so nothing turns while sitting on the
            // target.
            if (mag > 0.001f)
            {
                Quaternion goal = Quaternion.LookRotation(dir);
                // The clamp stops a long frame from overshooting. Speed 8 at 60 fps covers about
                // 13% of the remaining turn per frame.
                mTrans.rotation = Quaternion.Slerp(mTrans.rotation, goal, Mathf.Clamp01(speed * Time.deltaTime));
            }
        }
    }
}
