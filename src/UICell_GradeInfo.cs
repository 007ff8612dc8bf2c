/*
 * Fills one grade row of a battle-grade info panel from a list of BattleGrade rows. The first row
 * supplies the shared icon, the title and the start-point marker, and each of the three star
 * columns is given its matching row or null. Child lookups and column component setup happen
 * lazily, through InitOnce, on the first SetData call.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UICell_GradeInfo : MonoBehaviour
{
    List<UICell_GradeInfo_Col> m_GradeInfo_Cols = new List<UICell_GradeInfo_Col>();

    Text m_BattleGradeTitle;

    Image m_BattleGradeIcon;

    GameObject m_startPointRoot;

    bool is_inited;

    public void InitOnce()
    {
        if (is_inited) return;

        m_BattleGradeTitle = this.transform.FindChild<Text>("GradeTitle_text");
        m_BattleGradeIcon = this.transform.FindChild<Image>("GradeIcon");

        m_startPointRoot = this.transform.Find("InfoGrid/Chapter/StartPoint").gameObject;

        // Insertion order fixes which row each column shows: index 0 is 1Star, so _tbls[0] lands
        // there.
        m_GradeInfo_Cols.Add(this.transform.Find("InfoGrid/1Star").gameObject.AddComponent<UICell_GradeInfo_Col>());
        m_GradeInfo_Cols.Add(this.transform.Find("InfoGrid/2Star").gameObject.AddComponent<UICell_GradeInfo_Col>());
        m_GradeInfo_Cols.Add(this.transform.Find("InfoGrid/3Star").gameObject.AddComponent<UICell_GradeInfo_Col>());

        is_inited = true;
    }

    public void SetData(List<TBL.MatchingTable.BattleGrade> _tbls)
    {
        InitOnce();

        // An empty list returns before anything is drawn, leaving the previous icon, title and
        // columns as they were.
        if (_tbls.Count <= 0) return;

        m_BattleGradeIcon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.BattleGrade_Icon, _tbls[0].GradeIcon);

        m_BattleGradeTitle.text = TableUtil.GetString(_tbls[0].PackTextString);

        // Shown only when the first rank-reset entry's ResetTo is above this group's first grade
        // ID; e.g. ResetTo 5 with ID 3 shows it, and ID 5 hides it.
        m_startPointRoot.SetActive(TBL.Container<TBL.RewardTable.RankResetManager, TBL.RewardTable.RankReset, int>.list[0].ResetTo > _tbls[0].ID);

        for (int i = 0; i < m_GradeInfo_Cols.Count; i++)
        {
            if (i < _tbls.Count)
            {
                m_GradeInfo_Cols[i].SetData(_tbls[i]);
            }
            else
            {
                // Columns past the supplied rows get null, which hides them; with two rows, 3Star
                // is hidden.
                m_GradeInfo_Cols[i].SetData(null);
            }
        }
    }
}
