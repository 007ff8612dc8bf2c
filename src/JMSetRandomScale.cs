using UnityEngine;

public class JMSetRandomScale : MonoBehaviour
{

    public float minimum;
    public float maximum;

    // Use this for initialization
    void Start()
    {

    }

    void Awake()
    {
        // Uniform scale, picked once, replaces any scale set in the editor.
        float scale = Random.Range(minimum, maximum);

        transform.localScale = new Vector3(scale, scale, scale);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
