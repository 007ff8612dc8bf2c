/*
 * Shows hover markers on a tile from child objects keyed by marker type. InitOnce maps each type
 * to its named child and hides them all. ShowMarker moves the whole marker root to the given
 * position and turns one marker on, leaving the others as they are.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileMarker_Hover : MonoBehaviour
{
    private bool is_inited = false;
    Dictionary<eTileMarker_Hover, GameObject> m_markerList = new Dictionary<eTileMarker_Hover, GameObject>();

    public void InitOnce()
    {
        // The guard makes the Add calls, which throw on a duplicate key, run only once.
        if (is_inited)
            return;

        m_markerList.Add(eTileMarker_Hover.HoverSummon, transform.Find("marker_UI_selected_summon").gameObject);
        m_markerList.Add(eTileMarker_Hover.HoverBuff, transform.Find("marker_UI_selected_buff").gameObject);
        m_markerList.Add(eTileMarker_Hover.HoverAttack, transform.Find("marker_UI_selected_attack").gameObject);
        m_markerList.Add(eTileMarker_Hover.HoverMove, transform.Find("marker_UI_selected_move").gameObject);
        m_markerList.Add(eTileMarker_Hover.HoverMagic_Vertical, transform.Find("marker_UI_selected_magic_vertical").gameObject);
        m_markerList.Add(eTileMarker_Hover.HoverMagic_Horizon, transform.Find("marker_UI_selected_magic_horizontal").gameObject);
        m_markerList.Add(eTileMarker_Hover.HoverMagic_Full, transform.Find("marker_UI_selected_magic_full").gameObject);
        m_markerList.Add(eTileMarker_Hover.HoverMagic_Full_Buff, transform.Find("marker_UI_selected_buff_full").gameObject);

        foreach (GameObject obj in m_markerList.Values)
            obj.SetActive(false);

        is_inited = true;
    }

    public void ShowMarker(eTileMarker_Hover _markerType, Vector3 _position)
    {
        InitOnce();

        transform.position = _position;
        // A type with no entry throws KeyNotFoundException.
        m_markerList[_markerType].SetActive(true);
    }

    public void HideMarker(eTileMarker_Hover _markerType)
    {
        InitOnce();

        m_markerList[_markerType].SetActive(false);
    }

    public void HideMarkerAll()
    {
        // This does not call InitOnce; before initialisation the dictionary is empty and nothing
        // happens.
        foreach (GameObject obj in m_markerList.Values)
            obj.SetActive(false);
    }
}
