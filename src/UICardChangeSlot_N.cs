/*
 * Holds one card in a card-change grid and tracks whether the player has picked it. SetData builds
 * the card view through the factory on first use, refills it when the new card has the same
 * category, and rebuilds it otherwise; it also clears the pick each time. Clicks on the card flip
 * the pick unless the slot is locked, and GetSelectedCardUid reports the picked card's uid, with 0
 * meaning no pick.
 */
using UnityEngine;
using static Net;

[System.Serializable]
public class UICardChangeSlot_N : MonoBehaviour
{
    #region PRIVATE_MEMBER_VARIABLES

    // 해당 카드 선택했는지 마크
    GameObject m_selectedMark;
    // 카드 루트
    Transform m_cardRoot = null;

    UICardBase_N m_uiCard;

    bool m_selected;
    bool m_lock;
    bool m_inited;

    #endregion
    #region PUBLIC_METHOD

    /// <summary>
    /// Safe to call repeatedly, and SetData calls it on every use so the child lookups are done
    /// before the card root is needed.
    /// </summary>
    public void InitOnce()
    {
        if (m_inited)
            return;

        m_selectedMark = transform.Find("Selected").gameObject;
        m_cardRoot = transform.Find("Card_root");
        ResetUI();
        m_inited = true;
    }

    public void ResetUI()
    {
        m_selected = false;
        m_lock = false;
        // The null check matters because ResetUI is public and can run before InitOnce has found
        // the mark.
        if(m_selectedMark != null)
            m_selectedMark.SetActive(m_selected);
    }

    public void SetLock(bool _lock)
    {
        m_lock = _lock;
    }

    //카드 Set
    public void SetData(CardData _cardData)
    {
        InitOnce();

        // A null card hides the existing view rather than destroying it, so a later SetData can
        // reuse it.
        if (_cardData == null)
        {
            if (m_uiCard != null)
                m_uiCard.gameObject.SetActive(false);

            m_selected = false;
            return;
        }

        if( m_uiCard == null)   // 카드 UI가 없을 경우 생성
        {
            m_uiCard = SoulzFactory.Instance.CreateUICard_Nx2(m_cardRoot, _cardData);
            m_uiCard.m_clickAction = OnClick_Handler;
        }
        else
        {
            CardCategory tCategory = DefineValue.GetCardCategory(_cardData.tid);
            CardCategory uiCategory = m_uiCard.GetCardCategory();

            // Card views differ by category, so a view is refilled in place only when the
            // categories match. Otherwise it is destroyed and a new one of the right category is
            // built under the same root, with the click handler hooked up again.
            if( tCategory == uiCategory)    // 카드 UI가 있을 경우 속성별 바꿀 필요가 있나 체크후 바꿈
            {
                m_uiCard.SetData(_cardData);
            }
            else
            {
                Destroy(m_uiCard.gameObject);

                m_uiCard = SoulzFactory.Instance.CreateUICard_Nx2(m_cardRoot, _cardData);
                m_uiCard.m_clickAction = OnClick_Handler;
            }
        }

        m_uiCard.gameObject.SetActive(true);
        m_selected = false;
        if (m_selectedMark != null)
            m_selectedMark.SetActive(m_selected);
    }

    public UISoulzButton GetSelectButton()
    {
        return m_uiCard.GetSelectButton();
    }

    #endregion
    #region EVENT_HANDLER

    // Click시 영극 변경할 슬롯 선택 마크 보이게
    void OnClick_Handler()
    {
        if (m_uiCard == null || !m_uiCard.gameObject.activeInHierarchy) return;
        
        // Locking blocks only new clicks; an existing pick stays until ResetUI or SetData clears
        // it.
        if (m_lock) return;

        m_selected = !m_selected;
        m_selectedMark.SetActive(m_selected);
    }

    #endregion

    public bool IsCardNull()
    {
        if (m_uiCard == null || !m_uiCard.gameObject.activeInHierarchy)
            return true;

        return false;
    }
    public ulong GetSelectedCardUid()
    {
        // 0 doubles as the no-selection value. It is returned when nothing is picked, when the
        // card is missing or hidden, or when the card has no data.
        if(!m_selected || m_uiCard == null || !m_uiCard.gameObject.activeInHierarchy)
        {
            return 0;
        }

        CardData data = m_uiCard.GetCardData();

        if (data == null)
            return 0;

        return data.uid;
    }

    public void SetActiveFrameCover(bool _active)
    {
        if(m_uiCard != null)
            m_uiCard.m_deactiveCover.SetActive(_active);
    }

}
