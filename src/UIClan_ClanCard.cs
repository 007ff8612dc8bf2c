/*
 * Shows the clan's three donation cards with two countdowns, one to the card reset and one to the
 * donation reset. ShowUI first fetches the cards from the server and only then builds and fills
 * the page in ShowUIReal. ShowUIReal runs again when the card-reset countdown ends. Selecting a
 * card highlights it and scrolls the grid to it.
 */
using UnityEngine;
using UnityEngine.UI;
using static Net;
using System;
using System.Collections.Generic;

public class UIClan_ClanCard : UIClanPageBase
{
    RemainTimeListener m_ResetCardTimeListener;
    RemainTimeListener m_ResetDonationTimeListener;

    Text m_m_ResetCardText;
    Text m_ResetDonationText;

    ScrollRect m_scrollRect;

    private bool is_inited = false;

    List<UICell_ClanCardDonation> m_clanCards = new List<UICell_ClanCardDonation>();

    /// <summary>
    /// Index of the selected card, or -1 for none.
    /// </summary>
    private int m_selectedIndex = -1;

    public override void InitOnce()
    {
        if (is_inited == true)
            return;

        m_ResetCardTimeListener = this.gameObject.AddComponent<RemainTimeListener>();
        m_ResetDonationTimeListener = this.gameObject.AddComponent<RemainTimeListener>();

        m_m_ResetCardText = this.transform.FindChild<Text>("ResetCard_text");
        m_ResetDonationText = this.transform.FindChild<Text>("ResetDonation_text");

        m_scrollRect = transform.FindChild<ScrollRect>("CardsGrid");
        Transform contentTransform = this.transform.Find("CardsGrid/Viewport/Content");

        // Each card cell is paired with a list object in the same content. The select callback
        // captures its own copy of the index, while the deselect callback passes -1.
        for (int i = 0; i < 3; i++)
        {
            int index = i;
            GameObject card = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UICell_ClanCardDonation");
            card.transform.SetParent(contentTransform, false);

            GameObject cardList = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UICell_ClanCardDonationList");
            cardList.transform.SetParent(contentTransform, false);

            UICell_ClanCardDonation cell = card.AddComponent<UICell_ClanCardDonation>();
            cell.InitOnce(() => OnClick_CardSelect(index), () => OnClick_CardSelect(-1), cardList);

            m_clanCards.Add(cell);
        }

        is_inited = true;
    }

    private void OnClick_CardSelect(int _index)
    {
        m_selectedIndex = _index;
        UpdateSelected();
    }

    /// <summary>
    /// Highlights only the selected cell, then after a 0.033-second wait scrolls to index / (count
    /// - 1); with three cards, index 1 gives 0.5 and index 2 gives 1.
    /// </summary>
    private void UpdateSelected()
    {
        for (int i = 0; i < m_clanCards.Count; i++)
            m_clanCards[i].SetSelect(i == m_selectedIndex);
        this.WaitCoroutine(0.033f, () =>
        {
            m_scrollRect.horizontalNormalizedPosition = ((float)m_selectedIndex / (float)(m_clanCards.Count - 1));
        });

    }

    /// <summary>
    /// Fills the cells in order from SoulzData.clanCards. Entries beyond the three cells are
    /// skipped, and cells with no matching entry keep their earlier data.
    /// </summary>
    public void UpdateCards()
    {
        for (int i = 0; i < SoulzData.clanCards.Count; i++)
        {
            if (m_clanCards.Count <= i)
                continue;

            m_clanCards[i].SetData(SoulzData.clanCards[i]);
        }
    }

    /// <summary>
    /// base.ShowUI is reached only after the card request replies.
    /// </summary>
    public override void ShowUI()
    {
        Net.Instance.ClanGetCards(SoulzData.mainData.t_user.clan_uid, () => ShowUIReal());
    }

    /// <summary>
    /// Needs SoulzData.clanCards to hold at least one entry, because the card timer reads the first
    /// card's next_reset_time; the selection is cleared each time this runs.
    /// </summary>
    public void ShowUIReal()
    {
        InitOnce();

        base.ShowUI();

        m_selectedIndex = -1;

        for (int i = 0; i < m_clanCards.Count; i++)
        {
            UISoulzButton Button = m_clanCards[i].GetRootButtonArea();
            TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIClanPanel_ClanCard_Cell, i, Button);
        }

        // Both timers start from their stored reset time plus one.
        m_ResetDonationTimeListener.Init(
            OnResetDonation_Changed,
            OnResetDonation_Complete,
            (int)SoulzData.mainData.t_user.clan_card_reset_time + 1
            );

        m_ResetCardTimeListener.Init(
            OnResetCard_Changed,
            OnRemainTimer_Complete,
            (int)SoulzData.clanCards[0].next_reset_time + 1
            );

        UpdateCards();
        UpdateSelected();
    }

    void OnResetDonation_Changed(double remain_total_seconds)
    {
        m_ResetDonationText.text = string.Format(TableUtil.GetString(1100004118), Util.ConvertSecondTimeToString(remain_total_seconds));
    }

    void OnResetCard_Changed(double remain_total_seconds)
    {
        m_m_ResetCardText.text = string.Format(TableUtil.GetString(1100004116), Util.ConvertSecondTimeToString(remain_total_seconds));
    }

    void OnResetDonation_Complete()
    {
        Net.Instance.ClanResetRequest();
    }


    /// <summary>
    /// When the card countdown ends, the cards are fetched again and ShowUIReal reruns, which
    /// restarts both timers.
    /// </summary>
    void OnRemainTimer_Complete()
    {
        Net.Instance.ClanGetCards(SoulzData.mainData.t_user.clan_uid, () => ShowUIReal());
    }


    public override void HideUI()
    {

        base.HideUI();
    }
}
