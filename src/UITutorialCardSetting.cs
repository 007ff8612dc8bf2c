/*
 * Rebuilds a preview card from the inspector-set table id each time the object is enabled,
 * destroying any card built before. It uses the double-size factory method when m_scale_X2 is set.
 */
using TBL;
using UnityEngine;
using UnityEngine.UI;

public class UITutorialCardSetting : MonoBehaviour
{
    public int m_cardTid;
    public bool m_scale_X2;

    UICardBase_N m_card;

    void OnEnable()
    {
        ShowUI();
    }

    void ShowUI()
    {
        if (m_card != null)
        {
            Util.DestoryGameObject(m_card);
        }
        m_card = null;

        Net.CardData cardData = SoulzFactory.Instance.CreateCardDataFromClientTable(m_cardTid, 1);
        // With no row for m_cardTid the object ends up with no card, since the previous one is
        // already gone.
        if (cardData == null)
        { return; }

        if (m_scale_X2)
        {
            m_card = SoulzFactory.Instance.CreateUICard_Nx2(transform, cardData);
        }
        else
        {
            m_card = SoulzFactory.Instance.CreateUICard_N(transform, cardData);
        }

        if (m_card != null)
        {
            m_card.gameObject.SetActive(true);
            m_card.m_deactiveCover.SetActive(false);
            m_card.m_inDeckCover.SetActive(false);
        }
    }
}
