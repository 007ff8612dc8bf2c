/*
 * Shifts the object once in Awake by a random offset, within plus or minus RandomRange on each
 * axis, from wherever it was placed.
 */
using UnityEngine;

public class JMSetRandomPosition : MonoBehaviour
{
    public Vector3 RandomRange;

    // Use this for initialization
    void Start()
    {

    }

    void Awake()
    {
        // Range(0, 200r)/100 - r gives a value in [-r, r]. For r = 1.5, this is 0 to 300, then 0
        // to 3, then -1.5 to 1.5.
        float x = Random.Range(0, RandomRange.x * 200) / 100 - RandomRange.x;
        float y = Random.Range(0, RandomRange.y * 200) / 100 - RandomRange.y;
        float z = Random.Range(0, RandomRange.z * 200) / 100 - RandomRange.z;
        Vector3 tempPos  = new Vector3(x, y, z);

        transform.position += tempPos;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
