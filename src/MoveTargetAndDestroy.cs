/*
 * Flies this object toward a target set by SetTarget, after an optional delay, and destroys it
 * once it is within 0.5 units.
 */
using UnityEngine;

public class MoveTargetAndDestroy : MonoBehaviour
{
    GameObject target = null;
    float delay = 0;

	void Start ()
    {
        
	}

    public void SetTarget( GameObject obj, float delayTime = 0 )
    {
        target = obj;
        delay = delayTime;
    }

	void Update ()
    {
        if (target == null)
            return;

        if( delay > 0)
        {
            delay -= Time.deltaTime;
        }
        else
        {
            if (Vector3.Distance(target.transform.position, transform.position) < 0.5f)
            {
                GameObject.Destroy(gameObject);
                return;
            }

            float distance = (target.transform.position - transform.position).magnitude;
            // Speed is distance × 4 per second, with distance floored at 2: at 10 units away it
            // moves at 40, and over the last stretch at 8.
            if (distance < 2.0f)
                distance = 2.0f;


            transform.position += (distance * (target.transform.position - transform.position).normalized) * Time.deltaTime * 4;
        }

	}
}
