/*
 * Pools floating heal and resource-gain labels under this object. Each Add method reuses the first
 * inactive label of its kind, or creates and keeps a new one, then plays the text and moves it to
 * the last sibling so it draws above the others. ExplicitDestroy empties and destroys both pools.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class UIHealingCounts : MonoBehaviour
{
    public int m_x;
    public int m_z;

    bool is_inited;


    List<UICell_HealingCounts> m_cellHealList    = new List<UICell_HealingCounts>();
    List<UIResGainLabel>       m_cellResList     = new List<UIResGainLabel>();


    public void InitOnce()
	{
		if (is_inited)
			return;


        is_inited = true;
	}


    public void AddHealLabel(string _heal)
    {
        InitOnce();

        // A label is free again once its object is inactive; the pool only grows until
        // ExplicitDestroy.
        var cell    = m_cellHealList.Find(x => { return !x.gameObject.activeSelf; });
        if (cell == null)
        {
            cell    = SoulzFactory.Instance.CreateHealingCell(gameObject.GetRectTransform());
            m_cellHealList.Add(cell);
        }

        cell.Play(_heal);
        cell.transform.SetAsLastSibling();
    }


    public void AddResLabel(string _res)
    {
        InitOnce();

        var cell    = m_cellResList.Find(x => { return !x.gameObject.activeSelf; });
        if (cell == null)
        {
            cell    = SoulzFactory.Instance.CreateResGainLabel(gameObject.GetRectTransform());
            m_cellResList.Add(cell);
        }

        cell.Play(_res);
        cell.transform.SetAsLastSibling();
    }

    public void ExplicitDestroy()
    {
        m_cellHealList.ClearAndDestroy();
        m_cellResList.ClearAndDestroy();
    }
}
