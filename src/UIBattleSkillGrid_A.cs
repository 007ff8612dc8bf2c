/*
 * Layout A of the skill card popup. InitOnce builds three cards from grid/UISkillLabel_A0 to A2
 * and hides them. ShowUIHelper opens the popup through the UI manager with the hero id and skill
 * id in the order ShowUI reads them.
 */
using UnityEngine;
using UnityEngine.UI;
using TBL;
using TBL.StringTable;
using TBL.DataTable;
using Edelweiss.Coroutine;

public class UIBattleSkillGrid_A : UIBattleSkillGridBase
{
    bool is_inited = false;

    /// <summary>
    /// The base ShowUI calls this on every show; the flag stops the cards from being added to
    /// m_skillCardList again.
    /// </summary>
    public override void InitOnce()
    {
        if (is_inited)
            return;

        for (int i = 0; i < 3; i++)
        {
            GameObject gridCellTableGo = transform.Find("grid/UISkillLabel_A" + i).gameObject;

            m_skillCardList.Add(gridCellTableGo.AddComponent<UIBattleSkillGridCard>());

            gridCellTableGo.SetActive(false);
        }

        is_inited = true;
    }

    public static void ShowUIHelper(int _heroTid, int _skillTid)
    {
        UIManager.Instance.ShowUI_N<UIBattleSkillGrid_A>(_heroTid, _skillTid);
    }
}
