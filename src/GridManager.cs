/*
 * Lays out a list of child transforms as a grid of 0.95 by 0.95 local-unit cells, four columns
 * wide. AddChild reparents an object under this transform and appends it to the list. RemoveChild
 * drops it from the list and destroys it. Reposition has to be called after such changes to place
 * only the active entries, filling each row away from the chosen start corner before moving up to
 * the next row.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridManager : MonoBehaviour
{
	public enum StartCorner
	{
		LowerLeft,
		LowerRight
	}

	[SerializeField]
	StartCorner m_StartConer;

	float width = 0.95f;
	float height = 0.95f;

	int col = 4;

	[SerializeField]
	List<Transform> m_GridList = new List<Transform>();
	bool m_Inited;

    public void InitOnce()
    {
        if (m_Inited)
            return;

        m_Inited = true;
    }

    public void SetStartConer(StartCorner _start_coner)
    {
        m_StartConer = _start_coner;
    }

    public void AddChild(GameObject go)
	{
		go.transform.SetParent(this.transform, true);
		m_GridList.Add(go.transform);
	}

	public void RemoveChild(GameObject go)
	{
		m_GridList.Remove(go.transform);
		Destroy(go);
	}

	public void Reposition()
	{
		int col_size = Mathf.Max(col, 1);

		var ActiveList = m_GridList.FindAll(x => x.gameObject.activeSelf);

		for (int i = 0; i < ActiveList.Count; i++)
		{
			// Placement is row-major and inactive entries are skipped, so they leave no gaps: with
			// col 4, list index 5 gives x = 1 * 0.95 and y = 1 * 0.95. LowerRight mirrors x to the
			// negative side.
			var x = (i % col_size) * width;
			var y = (i / col_size) * height;

			if (m_StartConer == StartCorner.LowerLeft)
				ActiveList[i].localPosition = new Vector3(x, y, 0);
			else
				ActiveList[i].localPosition = new Vector3(-x, y, 0);
			ActiveList[i].localRotation = Quaternion.identity;
		}
	}

	public void RemoveAllChild()
	{
		m_GridList.ClearAndDestroy();
	}
}
