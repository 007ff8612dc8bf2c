/*
 * Holds the object at a fixed distance from an origin, on the side facing the main camera. The
 * origin is either world zero or the object's own starting position, taken once in Start. For an
 * orthographic camera the object moves back along the camera's forward axis. For a perspective
 * camera it moves along the direction from the origin to the camera. Update repeats the placement
 * so the object follows the camera. A distance of zero or less leaves the position untouched.
 */
using UnityEngine;

public class JMPullObjectToCamera : MonoBehaviour
{
    public float distance;
    /// <summary>
    /// Set only in Start. Any later move of the object is overwritten each frame by a placement
    /// relative to this point.
    /// </summary>
    Vector3 origin;
    public bool pullFromZero = true;

    // Use this for initialization
    void Start()
    {
        if( pullFromZero )
        {
            origin.Set(0f, 0f, 0f);
        } 
        else
        {
            origin = transform.position;
        }
        if (distance > 0f)
        {
            if (Camera.main.orthographic)
            {
                transform.position = origin + Camera.main.transform.forward * (-distance);
            }
            else
            {
                Vector3 normal = (Camera.main.transform.position - origin).normalized;
                transform.position = origin + normal * distance;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (distance > 0f)
        {
            if (Camera.main.orthographic)
            {
                transform.position = origin + Camera.main.transform.forward * (-distance);
            }
            else
            {
                Vector3 normal = (Camera.main.transform.position - origin).normalized;
                transform.position = origin + normal * distance;
            }
        }
    }
}
