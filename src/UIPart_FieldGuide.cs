/*
 * Shows one field guide marker at a given world position. The four guide children are cached by
 * type on first use. Show then moves the object, turns on only the child matching the requested
 * type and activates the root, while Hide just deactivates it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPart_FieldGuide : UIHandGuideBase
{
    private eAutoGuideType m_FieldGuideType;
    private TILE_POS m_tilePos;
    private Dictionary<eAutoGuideType, GameObject> m_FieldGuide = new Dictionary<eAutoGuideType, GameObject>();

    private bool m_inited = false;

    public void InitOnce()
    {
        if (m_inited) return;
        // Children are found by exact name under this transform, and the m_inited check keeps Add
        // from ever meeting a duplicate key.
        m_FieldGuide.Add(eAutoGuideType.Select, transform.Find("Select").gameObject);
        m_FieldGuide.Add(eAutoGuideType.Move, transform.Find("Move").gameObject);
        m_FieldGuide.Add(eAutoGuideType.Attack, transform.Find("Attack").gameObject);
        m_FieldGuide.Add(eAutoGuideType.Tactic_tile, transform.Find("Tactic_tile").gameObject);
        m_inited = true;
    }

    public void Show(eAutoGuideType _FieldGuideType, Vector3 _position)
    {
        InitOnce();

        if (BattlenetController.Instance == null) return;

        m_FieldGuideType = _FieldGuideType;
        transform.position = _position;

        foreach (KeyValuePair<eAutoGuideType, GameObject> kvp in m_FieldGuide)
        {
            // A type with no cached child leaves every child hidden while the root still turns on.
            kvp.Value.SetActive(kvp.Key == _FieldGuideType);
        }

        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
