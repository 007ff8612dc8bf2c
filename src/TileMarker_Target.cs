/*
 * Shows target markers over a tile, one child per marker type; InitOnce maps them once and hides
 * them all. ShowMarker, unlike the hover and select markers, does not move the root, so the marker
 * appears wherever this object already sits.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileMarker_Target : MonoBehaviour
{
    private bool is_inited = false;
    Dictionary<eTileMarker_Target, GameObject> m_markerList = new Dictionary<eTileMarker_Target, GameObject>();

    public void InitOnce()
    {
        // The guard keeps the nine Add calls from running twice, because Add throws on a key that
        // is already present.
        if (is_inited)
            return;

        m_markerList.Add(eTileMarker_Target.TargetMagic_Buff, transform.Find("marker_UI_target_one_buff").gameObject);
        m_markerList.Add(eTileMarker_Target.TargetAttack, transform.Find("marker_UI_target_one_attack").gameObject);
        m_markerList.Add(eTileMarker_Target.TargetAttack_Normal, transform.Find("marker_UI_action_attack_normal").gameObject);
        m_markerList.Add(eTileMarker_Target.TargetSummon, transform.Find("marker_UI_target_summon").gameObject);
        m_markerList.Add(eTileMarker_Target.TargetImmune, transform.Find("marker_UI_icon_tactic_forbidden").gameObject);
        m_markerList.Add(eTileMarker_Target.TargetAttack_Tactic_normal, transform.Find("marker_UI_icon_tactic_normal").gameObject);
        m_markerList.Add(eTileMarker_Target.TargetAttack_Tactic_strong, transform.Find("marker_UI_icon_tactic_strong").gameObject);
        m_markerList.Add(eTileMarker_Target.TargetAttack_Tactic_weak, transform.Find("marker_UI_icon_tactic_weak").gameObject);
        m_markerList.Add(eTileMarker_Target.TargetAttack_Tactic_strongNweak, transform.Find("marker_UI_icon_tactic_strongAndWeak").gameObject);

        foreach (GameObject obj in m_markerList.Values)
            obj.SetActive(false);

        is_inited = true;
    }

    public void ShowMarker(eTileMarker_Target _markerType)
    {
        InitOnce();

        // Several types can be on at once; an unmapped type throws KeyNotFoundException.
        m_markerList[_markerType].SetActive(true);
    }

    public void HideMarker(eTileMarker_Target _markerType)
    {
        InitOnce();

        m_markerList[_markerType].SetActive(false);
    }

    public void HideMarkerAll()
    {
        // This skips InitOnce, so before the first show or hide it walks an empty dictionary and
        // does nothing.
        foreach (GameObject obj in m_markerList.Values)
            obj.SetActive(false);
    }
}
