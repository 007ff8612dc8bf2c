/*
 * Draws a grid centered on x = 0, y = 0 at depth gridZ. It draws once with immediate-mode GL after
 * rendering, using mat, and once with black gizmos in the editor. Neither path applies this
 * object's transform. Both paths lay out the same lines: vertical lines stepping right from the
 * left edge, then horizontal lines stepping down from the top edge.
 */
using UnityEngine;

public class JMDrawGrid : MonoBehaviour
{
    public float gridSize = 0.1f;
    public float gridWidth = 10.0f;
    public float gridHeight = 10.0f;
    public float gridZ;

    public Material mat;

	void Start () {
	
	}

    void OnRenderObject()
    {
		mat.SetPass( 0 );
		
        // GL.LINES takes vertices in pairs, and each pair forms one separate segment.
        GL.Begin(GL.LINES);

        GL.Color(Color.white);

        // The line counts are truncated, so a width of 1.05 with a size of 0.1 gives 10 lines.
        int gridCountWidth = (int)(gridWidth / gridSize);
        int gridCountHeight = (int)(gridHeight / gridSize);

        Vector3 vectorWidthStart = new Vector3(gridWidth / 2.0f * -1, gridHeight / 2.0f * 1, gridZ);
        Vector3 vectorWidthEnd = new Vector3(gridWidth / 2.0f * -1, gridHeight / 2.0f * -1, gridZ);

        // Each step happens before its pair is drawn, so with width 10 and size 1 the ten lines
        // sit at x = -4 through 5. The right edge is drawn, but the left edge is not.
        for (int i = 0; i < gridCountWidth; i++)
        {
            vectorWidthStart.x += gridSize;
            vectorWidthEnd.x += gridSize;

            GL.Vertex(vectorWidthStart);
            GL.Vertex(vectorWidthEnd);
        }

        Vector3 vectorHeightStart = new Vector3(gridWidth / 2.0f * -1, gridHeight / 2.0f * 1, gridZ);
        Vector3 vectorHeightEnd = new Vector3(gridWidth / 2.0f * 1, gridHeight / 2.0f * 1, gridZ);

        // The same order applies here: with height 10 and size 1 the lines run from y = 4 down to
        // -5, so the bottom edge is drawn and the top edge is not.
        for (int i = 0; i < gridCountHeight; i++)
        {
            vectorHeightStart.y -= gridSize;
            vectorHeightEnd.y -= gridSize;

            GL.Vertex(vectorHeightStart);
            GL.Vertex(vectorHeightEnd);
        }

        GL.End();

    }

	/// <summary>
	/// Repeats the GL layout as gizmo lines, so the grid is visible in the scene view.
	/// </summary>
	void OnDrawGizmos() {
		Gizmos.color = Color.black;

		int gridCountWidth = (int)(gridWidth / gridSize);
		int gridCountHeight = (int)(gridHeight / gridSize);
		
		Vector3 vectorWidthStart = new Vector3(gridWidth / 2.0f * -1, gridHeight / 2.0f * 1, gridZ);
		Vector3 vectorWidthEnd = new Vector3(gridWidth / 2.0f * -1, gridHeight / 2.0f * -1, gridZ);
		
		for (int i = 0; i < gridCountWidth; i++)
		{
			vectorWidthStart.x += gridSize;
			vectorWidthEnd.x += gridSize;
			
			Gizmos.DrawLine(vectorWidthStart , vectorWidthEnd);
		}
		
		Vector3 vectorHeightStart = new Vector3(gridWidth / 2.0f * -1, gridHeight / 2.0f * 1, gridZ);
		Vector3 vectorHeightEnd = new Vector3(gridWidth / 2.0f * 1, gridHeight / 2.0f * 1, gridZ);
		
		for (int i = 0; i < gridCountHeight; i++)
		{
			vectorHeightStart.y -= gridSize;
			vectorHeightEnd.y -= gridSize;
			
			Gizmos.DrawLine(vectorHeightStart , vectorHeightEnd);
		}
		
	}
}
