/*
 * Runs a currency readout with a dropdown menu: the main value shows the selected type among
 * medal, essence and hero soul, and the menu shows the other two. It is a plain class whose public
 * fields the owner must fill before any call, since UpdateUI uses them directly. Every public
 * action ends with UpdateUI, which recounts all three values from the player data.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Net;
using TBL;

public class UIEtcCurrency
{
    public eEtcCurrency m_type = eEtcCurrency.Medal;
    public GameObject m_rootObject;
    public Text m_value = null;
    public Dictionary<eEtcCurrency, GameObject> m_valueIconDic = null;
    public Dictionary<eEtcCurrency, GameObject> m_menuObjectDic = null;
    public Dictionary<eEtcCurrency, Text> m_menuValueDic = null;

    public void SetData(eEtcCurrency _type)
    {
        m_type = _type;            
        // Turns every menu entry on here; UpdateUI then turns off the selected one.
        m_menuObjectDic.Values.ToList().ForEach(it => { it.SetActive(true); });
        UpdateUI();
    }

    public void UpdateUI()
    {
        int soulMedal = SoulzData.mainData.t_user.soul_medal;
        int essen = SoulzData.GetItemCount(4005);
        int heroSoul = 0;
        // Hero soul is the sum of piece_cnt over cards whose gid is 0 or less. For example, 3 and
        // 5 pieces on such cards and 2 on a card with gid 7 give 8.
        foreach (CardData it in SoulzData.mainData.t_card.Values)
        {
            if (it.gid > 0)
                continue;

            heroSoul += it.piece_cnt;
        }

        foreach (var it in m_valueIconDic)
        {
            it.Value.SetActive(it.Key == m_type);
        }
        // A type other than the three, such as None, shows 0.
        int value = 0;
        if (m_type == eEtcCurrency.Medal)
            value = soulMedal;
        else if (m_type == eEtcCurrency.Essen)
            value = essen;
        else if (m_type == eEtcCurrency.HeroSoul)
            value = heroSoul;

        m_value.text = value.ToString();
        foreach (var it in m_menuObjectDic)
        {
            it.Value.SetActive(it.Key != m_type);
        }

        // Indexing throws KeyNotFoundException if the dictionary lacks any of the three keys.
        m_menuValueDic[eEtcCurrency.Medal].text = soulMedal.ToString();
        m_menuValueDic[eEtcCurrency.Essen].text = essen.ToString();
        m_menuValueDic[eEtcCurrency.HeroSoul].text = heroSoul.ToString();
    }

    public void OnClick_Etc_Show()
    {
        m_rootObject.SetActive(true);
        UpdateUI();
    }

    /// <summary>
    /// Picking None (the list's background) keeps the current type; any other pick becomes the shown type.
    /// </summary>
    public void OnClick_Etc_Menu(eEtcCurrency _type)
    {
        if (_type != eEtcCurrency.None)
        {
            m_type = _type;
        }
        m_rootObject.SetActive(false);
        UpdateUI();
    }
    public void HideUI()
    {
        m_rootObject.SetActive(false);
        UpdateUI();
    }
}
