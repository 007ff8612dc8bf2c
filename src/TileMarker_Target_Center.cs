/*
 * Shows area-target markers over a tile, one child each for the vertical, horizontal, full and
 * full-buff types. InitOnce maps the types to children once and they start hidden. ShowMarker and
 * HideMarker toggle them without moving the root.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileMarker_Target_Center : MonoBehaviour
{
    private bool is_inited = false;
    Dictionary<eTileMarker_Target_Center, GameObject> m_markerList = new Dictionary<eTileMarker_Target_Center, GameObject>();

    public void InitOnce()
    {
        // Runs once, because adding the four keys again would throw on duplicates.
        if (is_inited)
            return;

        m_markerList.Add(eTileMarker_Target_Center.TargetMagic_Vertical, transform.Find("marker_UI_target_magic_vertical").gameObject);
        m_markerList.Add(eTileMarker_Target_Center.TargetMagic_Horizon, transform.Find("marker_UI_target_magic_horizontal").gameObject);
        m_markerList.Add(eTileMarker_Target_Center.TargetMagic_Full, transform.Find("marker_UI_target_full_attack").gameObject);
        m_markerList.Add(eTileMarker_Target_Center.TargetMagic_Full_Buff, transform.Find("marker_UI_target_full_buff").gameObject);

        foreach (GameObject obj in m_markerList.Values)
            obj.SetActive(false);

        is_inited = true;
    }

    public void ShowMarker(eTileMarker_Target_Center _markerType)
    {
        InitOnce();

        m_markerList[_markerType].SetActive(true);
    }

    public void HideMarker(eTileMarker_Target_Center _markerType)
    {
        InitOnce();

        m_markerList[_markerType].SetActive(false);
    }

    public void HideMarkerAll()
    {
        // There is no InitOnce call here, so before initialisation nothing is hidden.
        foreach (GameObject obj in m_markerList.Values)
            obj.SetActive(false);
    }
}
