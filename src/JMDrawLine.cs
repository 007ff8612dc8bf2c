/*
 * Draws a line from startPt to endPt with GL after rendering, and as a white gizmo in the editor.
 */
using UnityEngine;

public class JMDrawLine : MonoBehaviour
{
	public GameObject startPt;
	public GameObject endPt;
	public Material mat;
	
	void Start () {
		
	}
	
	void OnRenderObject()
	{
		mat.SetPass( 0 );
		
		GL.PushMatrix( );
		GL.MultMatrix (transform.localToWorldMatrix);

		GL.Begin(GL.LINES);
		
		// The endpoints are turned into local points while the pushed matrix maps local back to
		// world, so the line lands on the world positions.
		GL.Vertex(transform.InverseTransformPoint(startPt.transform.position) );
		GL.Vertex(transform.InverseTransformPoint(endPt.transform.position));
		
		GL.End();

		GL.PopMatrix( );
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.white;
		
		Gizmos.DrawLine(startPt.transform.position , endPt.transform.position);
	}
}
