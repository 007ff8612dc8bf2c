/*
 * Holds one hero's card with up to three skill boxes. Show activates the card, fills the first
 * inactive box and moves it to the front, and reloads the hero illustration only when the hero id
 * changes. If all three boxes are busy, the skill is not shown. Each box hides itself when its
 * timer ends; a polling coroutine then deactivates the card once no box is active, and that lets
 * UIBattleSkillGridBase hide the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TBL;
using TBL.DataTable;
using Edelweiss.Coroutine;

public class UIBattleSkillGridCard : MonoBehaviour
{
    /// <summary>
    /// UIBattleSkillGridBase reads this to send a skill to this hero's card. It is not cleared when
    /// the card hides.
    /// </summary>
    public int m_heroTid;

    private Image m_illust = null;

    bool is_inited = false;

    SafeCoroutine m_coroutine = null;

    List<UIBattleSkillBox> m_skillBoxList = new List<UIBattleSkillBox>();

    public void InitOnce()
    {
        if (is_inited)
            return;

        // Expects children Skill_grid/Skill_Box0 to Skill_Box2. Each gets a UIBattleSkillBox and
        // starts hidden, which marks it free.
        for (int i = 0; i < 3; i++)
        {
            // Basic position of skillbox.
            GameObject skillBoxGo = transform.Find("Skill_grid/Skill_Box" + i).gameObject;

            m_skillBoxList.Add(skillBoxGo.AddComponent<UIBattleSkillBox>());

            skillBoxGo.SetActive(false);
        }

        m_illust = transform.FindChild<Image>("Hero/Image");

        is_inited = true;
    }

    public void Show(int _heroTid, int _skillTid)
    {
        this.InitOnce();

        this.gameObject.SetActive(true);

        foreach (var skillBox in m_skillBoxList)
        {
            if (skillBox.gameObject.activeSelf == false)
            {
                skillBox.Show(_skillTid);
                skillBox.transform.SetAsFirstSibling();
                break;
            }
        }

        // Skips the table lookup when the hero is unchanged, so the same sprite is not reloaded
        // for every skill.
        if (m_heroTid != _heroTid)
        {
            m_heroTid = _heroTid;

            Card card_tbl = Container<CardManager, Card, int>.GetData(m_heroTid);
            m_illust.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.CardHeroQuick, card_tbl.Illustration_icon);
        }

        // Each Show restarts the poll, so only one runs per card.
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

            foreach (var skillBox in m_skillBoxList)
            {
                if (skillBox.gameObject.activeSelf)
                {
                    ckeck = false;
                    break;
                }
            }
            yield return null;
        }

        // Hiding the card marks it free for the popup's card search.
        gameObject.SetActive(false);
    }
}
