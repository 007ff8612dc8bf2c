/*
 * Shows selection and range markers for a tile. Four child groups are found once by name: own-pawn
 * and opponent highlights, plus attack and move range containers that each hold twelve children
 * named 0 to 11. ShowMarker moves the root to the given position and turns on one group; for a
 * range type it also sets how many of the twelve children are visible. HideMarker turns off a
 * whole group.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileMarker_Select : MonoBehaviour
{
    private GameObject m_SelectPawn;
    private GameObject m_SelectOpponent;
    private GameObject m_RangeAttack;
    private GameObject m_RangeMove;

    private bool is_inited = false;

    List<GameObject> m_RangeAttacks = new List<GameObject>();
    List<GameObject> m_RangeMoves = new List<GameObject>();

    public void InitOnce()
    {
        if (is_inited)
            return;

        m_SelectPawn = transform.Find("marker_UI_myTile").gameObject;
        m_SelectOpponent = transform.Find("marker_UI_opponentsTile").gameObject;
        m_RangeAttack = transform.Find("marker_UI_range_attack").gameObject;
        m_RangeMove = transform.Find("marker_UI_range_move").gameObject;

        // Children are found by an index-based path, so both containers need children named 0
        // through 11, or the gameObject access throws.
        for (int i = 0; i < 12; ++i)
        {
            m_RangeAttacks.Add(transform.Find("marker_UI_range_attack/" + i).gameObject);
            m_RangeMoves.Add(transform.Find("marker_UI_range_move/" + i).gameObject);
        }

        m_SelectPawn.SetActive(false);
        m_SelectOpponent.SetActive(false);
        m_RangeAttack.SetActive(false);
        m_RangeMove.SetActive(false);

        is_inited = true;
    }

    public void ShowMarker(eTileMarker_Select _markerType, Vector3 _position)
    {
        InitOnce();

        // Showing one marker leaves the others unchanged, so a selection and a range can be
        // visible together.
        transform.position = _position;

        switch (_markerType)
        {
            case eTileMarker_Select.SelectPawn:
                m_SelectPawn.SetActive(true);
                break;
            case eTileMarker_Select.SelectOpponent:
                m_SelectOpponent.SetActive(true);
                break;
            case eTileMarker_Select.RangeAttack_4:
                m_RangeAttack.SetActive(true);
                // Only the first four children stay on. RangeAttack_8 lights indices 0 to 7 and
                // hides 8 to 11, and the 12 variant lights all of them.
                for (int i = 0; i < m_RangeAttacks.Count; ++i)
                    m_RangeAttacks[i].SetActive(i < 4);
                break;
            case eTileMarker_Select.RangeAttack_8:
                m_RangeAttack.SetActive(true);
                for (int i = 0; i < m_RangeAttacks.Count; ++i)
                    m_RangeAttacks[i].SetActive(i < 8);
                break;
            case eTileMarker_Select.RangeAttack_12:
                m_RangeAttack.SetActive(true);
                for (int i = 0; i < m_RangeAttacks.Count; ++i)
                    m_RangeAttacks[i].SetActive(i < 12);
                break;
            case eTileMarker_Select.RangeMove_4:
                m_RangeMove.SetActive(true);
                // The move range uses the same cut-off rule: i < 4 leaves children 0 to 3 visible.
                for (int i = 0; i < m_RangeMoves.Count; ++i)
                    m_RangeMoves[i].SetActive(i < 4);
                break;
            case eTileMarker_Select.RangeMove_8:
                m_RangeMove.SetActive(true);
                for (int i = 0; i < m_RangeMoves.Count; ++i)
                    m_RangeMoves[i].SetActive(i < 8);
                break;
            case eTileMarker_Select.RangeMove_12:
                m_RangeMove.SetActive(true);
                for (int i = 0; i < m_RangeMoves.Count; ++i)
                    m_RangeMoves[i].SetActive(i < 12);
                break;
        }
    }

    public void HideMarker(eTileMarker_Select _markerType)
    {
        InitOnce();

        switch (_markerType)
        {
            case eTileMarker_Select.SelectPawn:
                m_SelectPawn.SetActive(false);
                break;
            case eTileMarker_Select.SelectOpponent:
                m_SelectOpponent.SetActive(false);
                break;
            case eTileMarker_Select.RangeAttack_4:
            case eTileMarker_Select.RangeAttack_8:
            case eTileMarker_Select.RangeAttack_12:
                // Hiding a range turns off only the container; its children keep the state the
                // last ShowMarker set until the next show resets them.
                m_RangeAttack.SetActive(false);
                break;
            case eTileMarker_Select.RangeMove_4:
            case eTileMarker_Select.RangeMove_8:
            case eTileMarker_Select.RangeMove_12:
                m_RangeMove.SetActive(false);
                break;
        }
    }

    public void HideMarkerAll()
    {
        // Unlike the dictionary-based markers, this calls InitOnce first, so it works before any
        // marker has been shown.
        InitOnce();

        m_SelectPawn.SetActive(false);
        m_SelectOpponent.SetActive(false);
        m_RangeAttack.SetActive(false);
        m_RangeMove.SetActive(false);
    }
}
