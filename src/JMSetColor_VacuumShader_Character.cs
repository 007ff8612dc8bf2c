/*
 * Writes color into the _LightColor property of the shared material of each non-null object in
 * obj. It does this every frame and during gizmo drawing, so edits show in the editor. Shared
 * materials mean that other renderers using them change too.
 */
using UnityEngine;

public class JMSetColor_VacuumShader_Character : MonoBehaviour
{
    public Color color = Color.white;

    public GameObject[] obj;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < obj.Length; i++)
        {
            if (obj[i] != null)
            {
                obj[i].GetComponent<Renderer>().sharedMaterial.SetColor("_LightColor", color);
            }
        }
    }
    void OnDrawGizmos()
    {
        for (int i = 0; i < obj.Length; i++)
        {
            if (obj[i] != null)
            {
                obj[i].GetComponent<Renderer>().sharedMaterial.SetColor("_LightColor", color);
            }
        }
    }
}
