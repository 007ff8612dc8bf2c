/*
 * Hides myObject in Awake, then the Start coroutine shows it again after desiredDelay plus a
 * random extra of 0 to randomRange seconds.
 */
using UnityEngine;
using System.Collections;

public class JMRandomLazyLoad : MonoBehaviour
{

    public GameObject myObject;
    public float desiredDelay;

    public float randomRange = 0f;
    // Use this for initialization
    void Awake()
    {
        // The random extra is added to the field itself, so the inspector value changes at
        // runtime.
        desiredDelay += UnityEngine.Random.Range(0f, randomRange);
        if(myObject != null)
        {
            myObject.SetActive(false);
        }
    }

    // Use this for initialization
    IEnumerator Start()
    {
        yield return new WaitForSeconds(desiredDelay);


        if (myObject != null)
        {
            myObject.SetActive(true);
        }
    }
}
