/*
 * Activates a target object once, after a delay clamped to zero or more, and checks the target
 * again after the wait.
 */
using UnityEngine;
using System.Collections;

public class AutoActivator : MonoBehaviour
{
    [SerializeField]
    private GameObject target;
    [SerializeField]
    private float delay;


    private IEnumerator Start()
    {
        if (null != target)
        {
            yield return new WaitForSeconds(Mathf.Max(this.delay, 0.0f));
        }

        if (null != target)
        {
            target.SetActive(true);
        }
    }
}
