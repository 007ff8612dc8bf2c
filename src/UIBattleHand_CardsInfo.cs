/*
 * Shows an enlarged preview of a hand card during battle, with a details panel that can be opened
 * and closed, placed beside the card on whichever side of world x = 0 the card sits. InitOnce
 * caches child references, wires the open and close buttons and records one offset per side.
 * ShowUI fills the name and either the skill slots or the tactic text, reuses or rebuilds the
 * enlarged card and picks the side, and Update then keeps the panel following the hand card each
 * frame. UpdateState, SetUseActive and SetEnhancedNDivined all read the shared m_isLeft flag, and
 * GetPointOver and GetPointOverCard let callers hit-test the preview.
 */
using UnityEngine;
using UnityEngine.UI;
using TBL;
using DataTable = TBL.DataTable;
using StringTable = TBL.StringTable;

/// <summary>
/// 전투 손패에서 카드 클릭 시 보이는 카드 미리보기
/// </summary>
public class UIBattleHand_CardsInfo : MonoBehaviour
{
    private RectTransform m_cardInfoRoot;

    private UISkillSlotList m_SkillSlotList;
	private GameObject m_TacticInfo;
	private Text m_TacticInfo_Desc;
    private Text m_CardName;

    /// <summary>
    /// Enlarged copy of the previewed card, created through SoulzFactory on the first ShowUI and
    /// kept between calls; it is destroyed and recreated only when the next card's category
    /// differs.
    /// </summary>
    private UICardBase_N m_selectedCard_x2;

    private Transform m_cardRoot_Left;
    private Transform m_cardRoot_Right;
    private Transform m_dragPos_Left;
    private Transform m_dragPos_Right;
    private GameObject m_infoLeft;
    private GameObject m_infoRight;
    private GameObject m_closeLeft;
    private GameObject m_closeRight;

    /// <summary>
    /// Hand card being previewed; Update follows its position every frame and hides the panel when
    /// it is null.
    /// </summary>
    private UICardBase_N m_uiCard;

    private GameObject m_costEffectLeft;
    private GameObject m_costEffectRight;

    private GameObject m_Enhanced_L;
    private GameObject m_Enhanced_R;
    private GameObject m_Divined_L;
    private GameObject m_Divined_R;
    private GameObject m_EnhancedAndDivined_L;
    private GameObject m_EnhancedAndDivined_R;

    // 손패가 좌,우 어디있는지
    bool m_isLeft;
    /// <summary>
    /// Whether the details panel is open; ShowUI never resets it, so an open panel stays open when
    /// the next card is previewed.
    /// </summary>
    bool m_isOpenInfo;
    bool m_inited;

    /// <summary>
    /// Horizontal offsets from each card root to the panel, measured once in InitOnce with y
    /// zeroed; adding one to the hand card's position puts that root at the card's x and z.
    /// </summary>
    Vector3 m_offset_Left = Vector3.zero;
    Vector3 m_offset_Right = Vector3.zero;

    public void InitOnce()
    {
        // Repeated init would add a second set of click listeners to the four buttons, so later
        // calls return here.
        if (m_inited)
            return;
            
        m_cardInfoRoot = transform.FindChild<RectTransform>("CardsInfo");
        m_SkillSlotList = transform.Find("CardsInfo/SkillSlotList").gameObject.AddComponent<UISkillSlotList>();
        m_SkillSlotList.InitOnce("UICell_SkillAndItemSlot_battle");
		
		m_TacticInfo = transform.Find("CardsInfo/Tactic").gameObject;
		m_TacticInfo_Desc = transform.FindChild<Text>("CardsInfo/Tactic/Detail_text");
		
		m_CardName = transform.FindChild<Text>("CardsInfo/CardTitle_text");

        m_cardRoot_Left = transform.Find("Card_root_left");
        m_cardRoot_Right = transform.Find("Card_root_right");

        m_dragPos_Left = transform.Find("LeftCardDragStart");
        m_dragPos_Right = transform.Find("RightCardDragStart");

        // Example: panel at (0,0,0) and left root at (-200,50,0) give offset (200,0,0); a hand
        // card at (-300,-400,0) then puts the panel at (-100,-400,0), and the left root, moving
        // with it, lands at (-300,-350,0). Zeroing y makes the panel's y equal the card's.
        m_offset_Left = transform.position - m_cardRoot_Left.position;
		m_offset_Left.y = 0;
		m_offset_Right = transform.position - m_cardRoot_Right.position;
        m_offset_Right.y = 0;

        m_costEffectLeft = transform.Find("Card_root_left/UICardEffect_NX2").gameObject;
        m_costEffectRight = transform.Find("Card_root_right/UICardEffect_NX2").gameObject;

        m_Enhanced_L = transform.Find("Card_root_left/UICardEffect_NX2/EnhancedTactic").gameObject;
        m_Enhanced_R = transform.Find("Card_root_right/UICardEffect_NX2/EnhancedTactic").gameObject;
        m_Divined_L = transform.Find("Card_root_left/UICardEffect_NX2/DivinedTactic").gameObject;
        m_Divined_R = transform.Find("Card_root_right/UICardEffect_NX2/DivinedTactic").gameObject;
        m_EnhancedAndDivined_L = transform.Find("Card_root_left/UICardEffect_NX2/EnhancedAndDivinedTactic").gameObject;
        m_EnhancedAndDivined_R = transform.Find("Card_root_right/UICardEffect_NX2/EnhancedAndDivinedTactic").gameObject;

        m_infoLeft = transform.Find("Info_left").gameObject;
        m_infoRight = transform.Find("Info_right").gameObject;
        m_closeLeft = transform.Find("CardsInfo/Close_left").gameObject;
        m_closeRight = transform.Find("CardsInfo/Close_right").gameObject;

        // Both info buttons open the panel and both close buttons close it; UpdateState keeps only
        // the one on the card's side visible.
        transform.FindChild<UISoulzButton>("Info_left/btn_Area").onClick.AddListener(() => { OnClick_InfoOpen(true); });
        transform.FindChild<UISoulzButton>("Info_right/btn_Area").onClick.AddListener(() => { OnClick_InfoOpen(true); });
        transform.FindChild<UISoulzButton>("CardsInfo/Close_left/btn_Area").onClick.AddListener(() => { OnClick_InfoOpen(false); });
        transform.FindChild<UISoulzButton>("CardsInfo/Close_right/btn_Area").onClick.AddListener(() => { OnClick_InfoOpen(false); });

        m_inited = true;
    }

    void OnClick_InfoOpen(bool _active)
    {
        // The flag changes at once, but the visible toggle waits for UpdateState to run after the
        // WaitCoroutine delay of 0.033.
        m_isOpenInfo = _active;

        this.WaitCoroutine(0.033f, () => 
        {
            UpdateState();
        });
    }

    public void ShowUI(UICardBase_N _uiCard)
    {
        // A null card hides the panel and leaves m_uiCard and the enlarged card as they were.
        if (_uiCard == null)
        {
            HideUI();
            return;
        }

        // Init runs lazily here, so callers need not call InitOnce first.
        InitOnce();

        gameObject.SetActive(true);
        m_uiCard = _uiCard;
        CardCategory ucc = m_uiCard.GetCardCategory();
        
        StringTable.Card cardTable = StringTable.CardManager.GetData(m_uiCard.GetCardData().tid);

        m_CardName.text = cardTable.Name;
        // Magic cards show localized tactic text instead of the skill slot list; every other
        // category shows the skill slots.
        if (ucc == CardCategory.Magic)
        {
            m_SkillSlotList.gameObject.SetActive(false);
			m_TacticInfo.SetActive(true);
			m_TacticInfo_Desc.text = TableLocalize.Text_CardDescDetail(cardTable);
        }
        else
        {
            m_SkillSlotList.gameObject.SetActive(true);
            m_SkillSlotList.SetData(m_uiCard.GetCardData());
            m_TacticInfo.SetActive(false);
        }
        
        
        if (m_selectedCard_x2 != null)
        {
            if (m_uiCard == null)
            {
                m_selectedCard_x2.gameObject.SetActive(false);
            }
            else
            {
                m_selectedCard_x2.gameObject.SetActive(true);
                CardCategory ccc = m_selectedCard_x2.GetCardCategory();
                // Same category reuses the enlarged card with the new data; a different category
                // destroys it and builds a new one from the factory.
                if (ucc == ccc)
                {
                    m_selectedCard_x2.SetData(m_uiCard.GetCardData());
                }
                else
                {
                    GameObject.Destroy(m_selectedCard_x2.gameObject);
                    m_selectedCard_x2 = SoulzFactory.Instance.CreateUICard_Nx2(transform, m_uiCard.GetCardData());
                }
            }
        }
        else
        {
            m_selectedCard_x2 = SoulzFactory.Instance.CreateUICard_Nx2(transform, m_uiCard.GetCardData());
        }


        // The side is decided by the hand card's world x, and x exactly 0 counts as left.
        // SetParent with false keeps the enlarged card's local layout under the chosen root.
        if (m_uiCard.transform.position.x <= 0)
        {
            m_isLeft = true;
            transform.position = m_uiCard.transform.position + m_offset_Left;
            m_selectedCard_x2.transform.SetParent(m_cardRoot_Left, false);
        }
        else
        {
            m_isLeft = false;
            transform.position = m_uiCard.transform.position + m_offset_Right;
            m_selectedCard_x2.transform.SetParent(m_cardRoot_Right, false);
        }

        UpdateState();
    }

    public void UpdateState()
    {
        // Open: the panel and the close button on the card's side show, both info buttons hide.
        // Closed: only the info button on the card's side shows.
        if (m_isOpenInfo)
        {
            m_cardInfoRoot.gameObject.SetActive(true);
            m_closeLeft.SetActive(m_isLeft);
            m_closeRight.SetActive(!m_isLeft);
            m_infoLeft.SetActive(false);
            m_infoRight.SetActive(false);
        }
        else
        {
            m_infoLeft.SetActive(m_isLeft);
            m_infoRight.SetActive(!m_isLeft);
            m_closeLeft.SetActive(false);
            m_closeRight.SetActive(false);
            m_cardInfoRoot.gameObject.SetActive(false);
        }
    }

    public void HideUI()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Lights the cost effect on the current side when the enlarged card's IsUseActive accepts
    /// _res; the other side is turned off, and both are off before any enlarged card exists.
    /// </summary>
    public void SetUseActive(int _res)
    {
        if (m_selectedCard_x2 != null)
        {
            bool useActive = m_selectedCard_x2.IsUseActive(_res);
            if (m_isLeft)
            {
                m_costEffectLeft.SetActive(useActive);
                m_costEffectRight.SetActive(false);
            }
            else
            {
                m_costEffectLeft.SetActive(false);
                m_costEffectRight.SetActive(useActive);
            }
        }
        else
        {
            m_costEffectLeft.SetActive(false);
            m_costEffectRight.SetActive(false);
        }
    }

    /// <summary>
    /// Same outcome as the int overload, but the result is passed in and there is no check on the
    /// enlarged card.
    /// </summary>
    public void SetUseActive(bool _useAcitve)
    {
        m_costEffectLeft.SetActive(m_isLeft ? _useAcitve : false);
        m_costEffectRight.SetActive(m_isLeft ? false : _useAcitve);
    }

    /// <summary>
    /// Update switches sides without calling this or SetUseActive, so these effects stay on the
    /// side from the last call until one of them runs again.
    /// </summary>
    public void SetEnhancedNDivined(bool _Enhanced, bool _Divined)
    {
        // 마법이고, 전술 전용카드일 때
        if (m_uiCard != null && 
            m_uiCard.GetCardCategory() == CardCategory.Magic &&
            DataTable.CardManager.GetData(m_uiCard.GetCardData().tid).TacticType == 1)
        {
            // At most one of the three effects is on, and only on the current side. Example:
            // _Enhanced and _Divined both true on the left turns on only m_EnhancedAndDivined_L;
            // both false turns all six off.
            m_Enhanced_L.SetActive(m_isLeft && _Enhanced && !_Divined);
            m_Enhanced_R.SetActive(!m_isLeft && _Enhanced && !_Divined);

            m_Divined_L.SetActive(m_isLeft && !_Enhanced ? _Divined : false);
            m_Divined_R.SetActive(!m_isLeft && !_Enhanced ? _Divined : false);

            m_EnhancedAndDivined_L.SetActive(m_isLeft && _Enhanced ? _Divined : false);
            m_EnhancedAndDivined_R.SetActive(!m_isLeft && _Enhanced ? _Divined : false);
        }
        else
        {
            m_Enhanced_L.SetActive(false);
            m_Enhanced_R.SetActive(false);

            m_Divined_L.SetActive(false);
            m_Divined_R.SetActive(false);

            m_EnhancedAndDivined_L.SetActive(false);
            m_EnhancedAndDivined_R.SetActive(false);
        }
    }

    public bool GetPointOver(Vector2 _point)
    {
        // Returns false while the panel is hidden, and before InitOnce, since m_cardInfoRoot is
        // only set there.
        if (!gameObject.activeInHierarchy)
            return false;

        if (m_cardInfoRoot == null)
            return false;

        // Tests each visible part in screen space with the UI camera: the details panel, the four
        // buttons, then the enlarged card.
        Camera uiCamera = SoulzMain.Instance.GetUICamera();
        if (m_cardInfoRoot.gameObject.activeInHierarchy && RectTransformUtility.RectangleContainsScreenPoint(m_cardInfoRoot, _point, uiCamera))
            return true;

        if (m_infoLeft.activeInHierarchy && RectTransformUtility.RectangleContainsScreenPoint(m_infoLeft.GetRectTransform(), _point, uiCamera))
            return true;

        if (m_infoRight.activeInHierarchy && RectTransformUtility.RectangleContainsScreenPoint(m_infoRight.GetRectTransform(), _point, uiCamera))
            return true;

        if (m_closeLeft.activeInHierarchy && RectTransformUtility.RectangleContainsScreenPoint(m_closeLeft.GetRectTransform(), _point, uiCamera))
            return true;

        if (m_closeRight.activeInHierarchy && RectTransformUtility.RectangleContainsScreenPoint(m_closeRight.GetRectTransform(), _point, uiCamera))
            return true;

        if (m_selectedCard_x2 != null && m_selectedCard_x2.gameObject.activeSelf)
        {
            if (RectTransformUtility.RectangleContainsScreenPoint(m_selectedCard_x2.GetRectTransform(), _point, uiCamera))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Narrower test that counts only hits on the enlarged card, ignoring the panel and buttons.
    /// </summary>
    public bool GetPointOverCard(Vector2 _point)
    {
        if (!gameObject.activeInHierarchy)
            return false;

        if (m_selectedCard_x2 != null && m_selectedCard_x2.gameObject.activeSelf)
        {
            if (RectTransformUtility.RectangleContainsScreenPoint(m_selectedCard_x2.GetRectTransform(), _point, SoulzMain.Instance.GetUICamera()))
                return true;
        }

        return false;
    }

    private void Update()
    {
        // When the hand card crosses x = 0 the enlarged card moves to the other root; the panel is
        // then repositioned with that side's offset so it tracks a moving card.
        if (m_uiCard != null)
        {
            if (m_uiCard.transform.position.x <= 0)
            {
                if (!m_isLeft)
                {
                    m_isLeft = true;
                    m_selectedCard_x2.transform.SetParent(m_cardRoot_Left, false);
                }
            }
            else
            {
                if (m_isLeft)
                {
                    m_isLeft = false;
                    m_selectedCard_x2.transform.SetParent(m_cardRoot_Right, false);
                }
            }
            
            if (m_isLeft)
            {
                transform.position = m_uiCard.transform.position + m_offset_Left;
            }
            else
            {
                transform.position = m_uiCard.transform.position + m_offset_Right;
            }
        }
        else
        {
            HideUI();
        }
    }

    public Vector3 GetDragPos()
    {
        // Before InitOnce both anchors are null and Vector3.zero is returned; otherwise the drag
        // start on the current side.
        if (m_dragPos_Left == null || m_dragPos_Right == null)
            return Vector3.zero;

        if (m_isLeft)
            return m_dragPos_Left.position;
        else
            return m_dragPos_Right.position;
    }
}
