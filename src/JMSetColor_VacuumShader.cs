/*
 * Writes color into the _LightColor property of obj's shared material every frame, and also during
 * gizmo drawing so that edits show in the editor. Every renderer using that material changes.
 */
using UnityEngine;

public class JMSetColor_VacuumShader : MonoBehaviour
{

    public Color color = Color.white;
    public GameObject obj;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (obj != null)
        {
            obj.GetComponent<Renderer>().sharedMaterial.SetColor("_LightColor", color);
        }
    }
    void OnDrawGizmos()
    {
        if (obj != null)
        {
            obj.GetComponent<Renderer>().sharedMaterial.SetColor("_LightColor", color);
        }
    }
}
