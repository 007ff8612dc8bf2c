using UnityEngine;

public class JMSetFrameRate : MonoBehaviour
{
    public int fps = 60;

    // Use this for initialization
    void Start()
    {

        // Applied once at Start; later edits to fps are ignored.
        Application.targetFrameRate = fps;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
