/*
 * Popup that stacks skill cards, one per hero. ShowUI takes a hero id and a skill id, uses the
 * card already tied to that hero or else the first inactive card, and drops the request when every
 * card is busy. Subclasses fill m_skillCardList in InitOnce, which runs before the base ShowUI. A
 * polling coroutine hides the popup once all cards have deactivated themselves.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TBL;
using TBL.StringTable;
using TBL.DataTable;
using Edelweiss.Coroutine;

public class UIBattleSkillGridBase : UIPopupBase
{
    SafeCoroutine m_coroutine = null;

    protected List<UIBattleSkillGridCard> m_skillCardList = new List<UIBattleSkillGridCard>();

    public override void ShowUI(params object[] _params)
    {
        this.InitOnce();
        base.ShowUI(_params);

        // Get parameters.
        int heroTid = (int)_params[0];
        int skillTid = (int)_params[1];

        // Find empty card.
        UIBattleSkillGridCard emptyCard = m_skillCardList.Find(item => item.m_heroTid == heroTid);

        if (emptyCard == null)
        {
            foreach (var card in m_skillCardList)
            {
                if (card.gameObject.activeSelf == false)
                {
                    emptyCard = card;
                    break;
                }
            }
        }

        if (emptyCard == null)
        {
            return;
        }

        if (emptyCard.gameObject.activeSelf == false)
        {
            // A newly activated card moves to the first sibling position so it leads the grid.
            emptyCard.transform.SetAsFirstSibling();
        }

        emptyCard.Show(heroTid, skillTid);

        // Restarting keeps a single poll running per popup.
        Util.StopSafeCoroutine(this, m_coroutine);
        m_coroutine = null;
        m_coroutine = Util.StartSafeCoroutine(this, coCheckActive());
    }


    IEnumerator coCheckActive()
    {
        bool ckeck = false;

        while (ckeck == false)
        {
            ckeck = true;

            foreach (var card in m_skillCardList)
            {
                if (card.gameObject.activeSelf)
                {
                    ckeck = false;
                    break;
                }
            }

            // Waits one frame per pass, so even when all cards are already hidden the popup closes
            // one frame later.
            yield return null;
        }

        this.HideUISelf();
    }
}
