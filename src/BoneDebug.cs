/*
 * Draws gizmos for the hierarchy under this object, in edit mode too. It draws a line from each
 * transform to each of its children, plus short red, green and blue lines of the given length
 * along each transform's right, up and forward axes.
 */
using UnityEngine;

// FBX CONVERTER未対応

[ExecuteInEditMode]
public class BoneDebug : MonoBehaviour
{
	public Color color = Color.white;
	public float length = 0.01f;


    private void RenderBonesRecursvely ( Transform t )
    {
        foreach ( Transform child in t ) {
            Gizmos.color = color;
            Gizmos.DrawLine ( t.position, child.position );
            RenderBonesRecursvely(child);
        }

        Gizmos.color = Color.red;
        Gizmos.DrawLine(t.position, t.position + t.rotation * Vector3.right * length);
        Gizmos.color = Color.green;
        Gizmos.DrawLine(t.position, t.position + t.rotation * Vector3.up * length);
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(t.position, t.position + t.rotation * Vector3.forward * length);
    }

    private void OnDrawGizmos()
	{
        RenderBonesRecursvely( transform );
    }
}
