/*
 * Draws a row of buff icons beside a battle unit, one icon per buff in the list it is given.
 * InitOnce makes sure a GridManager is attached. SetTeam places the row on the unit's side and
 * sets which corner the grid fills from. SetBuff filters the buff list, reuses a pool of icon
 * sprites that only ever grows, and hides the icons it does not need. ExplicitDestroy removes
 * every icon child from the grid.
 */
using System.Collections.Generic;
using UnityEngine;

using TBL;
using TBL.DataTable;

public class UIBattleBuffFlag : MonoBehaviour
{
    [SerializeField]
    private GridManager m_gridManager;

    List<BuffData> m_collectBuffList = new List<BuffData>();
    List<SpriteRenderer> m_buffIconList = new List<SpriteRenderer>();

    /// <summary>
    /// Guards InitOnce so the GridManager lookup and creation happen only on the first call.
    /// </summary>
    private bool is_inited = false;

    public void InitOnce()
    {
        if (is_inited) return;

        // Reuses a GridManager already on this object and adds one only if none exists.
        m_gridManager = gameObject.GetComponent<GridManager>();
        if (m_gridManager == null)
            m_gridManager = gameObject.AddComponent<GridManager>();

        is_inited = true;
    }

    public void SetTeam(eTeam _team)
    {
        // The configured offset is used as-is for the local team; for the opponent only x is
        // negated, so the bar mirrors to the other side at the same height and depth.
        Vector3 chatterOffSetValue = DefineValue.Instance.buffStatusBarOffset;
        Vector3 offset = Vector3.zero;
        if (_team == eTeam.MyTeam)
        {
            offset.x = chatterOffSetValue.x;
            offset.y = chatterOffSetValue.y;
            offset.z = chatterOffSetValue.z;
        }
        else
        {
            offset.x = chatterOffSetValue.x * -1.0f;
            offset.y = chatterOffSetValue.y;
            offset.z = chatterOffSetValue.z;
        }
        transform.localPosition = offset;
        BillboardY_AlignWith_WorldMgr.UpdateProcess(transform, 180f);

        // The grid fills from the corner matching the side the bar sits on: lower right for the
        // local team, lower left for the opponent.
        if (_team == eTeam.MyTeam)
            m_gridManager.SetStartConer(GridManager.StartCorner.LowerRight);
        else
            m_gridManager.SetStartConer(GridManager.StartCorner.LowerLeft);

        m_gridManager.Reposition();
    }

    public void SetBuff(List<BuffData> _buffTidList)
    {
        if (m_gridManager == null)
            return;

        // The list is rebuilt from scratch on every call, so it holds exactly the filtered
        // contents of the latest input.
        m_collectBuffList.Clear();

		foreach(BuffData newBuff in _buffTidList.Iter())
        {
            TBL.DataTable.Buff buff = Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(newBuff.buffTid);

            if (buff == null)
                continue;

            // Buffs whose table RenewType is not 1 keep only their first entry per buffTid;
            // RenewType 1 buffs are kept even when repeated. Tids missing from the table are
            // dropped.
            if (buff.RenewType != 1)
            {
                // 갱신하지 못하는 버프의 경우 중복되는 버프를 모두 제거함.
                if (m_collectBuffList.Exists(x => x.buffTid == newBuff.buffTid) == true)
                    continue;
            }

            m_collectBuffList.Add(newBuff);
        }


        // The icon pool grows only by the shortfall. For example, 5 buffs and 3 pooled icons
        // create 2 new icons.
        if (m_collectBuffList.Count > m_buffIconList.Count)
        {
            int count = m_collectBuffList.Count - m_buffIconList.Count;
            for (int i = 0; i < count; i++)
            {
                SpriteRenderer newSpriteRenderer = SoulzFactory.Instance.CreateBattleBuffFlag_Icon();
                m_buffIconList.Add(newSpriteRenderer);
                m_gridManager.AddChild(newSpriteRenderer.gameObject);
            }
        }

        for (int i = 0; i < m_buffIconList.Count; ++i)
        {
            SpriteRenderer spRenderer = m_buffIconList[i];
            // Pooled icons past the buff count are deactivated rather than destroyed. For example,
            // 2 buffs with 5 icons hide icons 2 to 4.
            if (i >= m_collectBuffList.Count)
            {
                spRenderer.gameObject.SetActive(false);
            }
            else
            {
                spRenderer.gameObject.SetActive(true);

                int curTableIndex = m_collectBuffList[i].buffTid;

                TBL.DataTable.Buff buff = Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(curTableIndex);

                spRenderer.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Battle_Icon, buff.Icon);
            }
        }

        // The grid is re-laid out after icons are toggled, so hidden icons leave no gaps.
        m_gridManager.Reposition();
    }

    public void ExplicitDestroy()
    {
        // Only clears the grid children; m_buffIconList still holds the old renderers afterward.
        m_gridManager.RemoveAllChild();
    }
}
