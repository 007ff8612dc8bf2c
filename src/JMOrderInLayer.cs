using UnityEngine;

public class JMOrderInLayer : MonoBehaviour
{
    public int orderInLayer;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Reapplied every frame, overriding any other change to sortingOrder.
        GetComponent<Renderer>().sortingOrder = orderInLayer;
    }
}
