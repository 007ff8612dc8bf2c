/*
 * Shows the result popup after a hero's tier rises. ShowUIHelper schedules the hiding of an open
 * train-result popup and opens this popup with a card record and a close handler. ShowUI plays an
 * effect, initializes once, stores both parameters and fills the view. UpdateUI compares the grade
 * rows of the current tier and the tier below to show the before-and-after max level, and asks the
 * slot wrapper which slot opened at this tier so it can highlight that slot and show a new-skill
 * or new-item line. HideUI invokes the stored handler after the base hide.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TBL.StringTable;
using TBL.DataTable;
using static Net;

/// <summary>
/// 영웅 강화 완료 팝업창.
/// </summary>
public class UIPopUp_TierUpResult : UIPopupBase
{
    #region Type

    /// <summary>
    /// Signature of the handler that HideUI calls after the popup closes.
    /// </summary>
    public delegate void OnResult_Delegate();
    #endregion //Type

    [SerializeField]
    private CardData m_cardData;

    #region UI
    private HeroSlotWrapperData m_heroSlotWrapper;
    private UIHeroSlotWrapper m_heroSlotWrapperUI;
    private Text m_heroName;
    private UIHeroTier m_heroTier;
    private UIHeroTier m_heroTierPrev;
    private Image m_heroImageFull;
    private Text m_newSkill;
    private Text m_newItem;
    private GameObject m_maxLv;
    private Text m_maxLvCur;
    private Text m_maxLvPrev;

    private OnResult_Delegate m_OnResult_Handler;
    private UITweenActivator m_tweenActivator;

    /// <summary>
    /// Guards InitOnce, which adds components; a second run would add another UIHeroSlotWrapper and
    /// UIHeroTier and register the button listeners again.
    /// </summary>
    private bool m_inited = false;
    #endregion

    #region Function

    public override void InitOnce()
    {
        if (m_inited)
            return;

        // Wires the title bar; several of its callbacks close this popup through HideUISelf.
        CreateTitleTop().InitOnce(HideUISelf, HideUISelf, base.PopUp_SoulCashPanel, new UITitleTop_Panel.OnClick_Help_Delegate(base.PopUp_HelpPanel), HideUISelf);

        m_heroSlotWrapperUI = transform.Find("SkillSlotList").gameObject.AddComponent<UIHeroSlotWrapper>();
        m_heroSlotWrapperUI.InitOnce("UICell_SkillAndItemSlot_TierUp", OnClick_HeroSlot);

        m_heroName = transform.FindChild<Text>("Info_group/HeroName");
        m_heroImageFull = transform.FindChild<Image>("HeroIllust_root/Image");
        // TierSlot1 shows the new tier and TierSlot0 shows the previous one, set in UpdateUI as
        // tier and tier - 1.
        m_heroTier = transform.Find("Info_group/TierSlot1").gameObject.AddComponent<UIHeroTier>();
        m_heroTier.InitOnce();
        m_heroTierPrev = transform.Find("Info_group/TierSlot0").gameObject.AddComponent<UIHeroTier>();
        m_heroTierPrev.InitOnce();
        m_newSkill = transform.FindChild<Text>("TierUp/NewSkill_text");
        m_newItem = transform.FindChild<Text>("TierUp/NewItem_text");
        m_maxLv = transform.Find("TierUp/MaxLv").gameObject;
        m_maxLvCur = transform.FindChild<Text>("TierUp/MaxLv/MaxLvAfter_text");
        m_maxLvPrev = transform.FindChild<Text>("TierUp/MaxLv/MaxLvBefore_text");

        transform.FindChild<UISoulzButton>("Close_button/btn_Area").onClick.AddListener(this.HideUISelf);
        transform.FindChild<UISoulzButton>("ConfirmButton/btn_area").onClick.AddListener(this.HideUISelf);


        m_tweenActivator = this.GetComponent<UITweenActivator>();
        if (m_tweenActivator != null)
        {
            // Turns off play-on-enable so the tweens start only from ShowUI, after the data has
            // been filled in.
            m_tweenActivator.playOnEnable = false;
        }
        m_inited = true;
    }

    public static void ShowUIHelper(CardData _card_data, OnResult_Delegate _PopupResult_Handler)
    {
       
        // When the train-result popup is open, input is delayed for 2 seconds, which covers the 1
        // second wait before that popup is hidden; this popup is shown without waiting.
        if(UIManager.Instance.IsActiveUI<UIPopUp_TrainResult>())
        {
            InputDelayManager.Instance.SetDelay(2f);
            SoulzMain.Instance.WaitCoroutine(1f, () => { UIManager.Instance.HideUI_N<UIPopUp_TrainResult>(); });
        }
        UIManager.Instance.ShowUI_N<UIPopUp_TierUpResult>(_card_data, _PopupResult_Handler);
      
    }

    public override void ShowUI(params object[] _params)
    {
        EffectInstance.Instance.FireLocal(932, UIManager.Instance.transform, Vector3.zero, false);

        base.ShowUI(_params);

        // InitOnce comes after base.ShowUI; SetAsLastSibling makes this popup draw above its
        // siblings.
        InitOnce();
        this.transform.SetAsLastSibling();

        // Parameters are positional: [0] must be the CardData and [1] the OnResult_Delegate. A
        // wrong type makes the cast throw, and fewer than two items throws on the index.
        m_cardData = (CardData)_params[0];

        m_OnResult_Handler = (OnResult_Delegate)_params[1];

        UpdateUI();
        //--Tween 자동 실행
        if(m_tweenActivator != null)
        {
            m_tweenActivator.ResetToBeginningAll();
            m_tweenActivator.PlayForwardAll();
        }
    }

    public override void HideUI()
    {
        base.HideUI();
        // Called without a null check, so ShowUI must receive a non-null handler.
        m_OnResult_Handler();
    }

    public override void ManagedRefresh()
    {
        if (m_cardData != null)
        {
            // Fetches the latest record by uid; if none is found the field becomes null and
            // UpdateUI returns without changes.
            m_cardData = SoulzData.FindCard(m_cardData.uid);
        }

        UpdateUI();
    }

    private void UpdateUI()
    {
        if (m_cardData == null)
            return;

        m_TitleTopPanel.SetData(eTitleMenuID.Popup_TierUp_Result);

        var cardData = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.map[m_cardData.tid];

        m_heroName.text = TBL.Container<TBL.StringTable.CardManager, TBL.StringTable.Card, int>.map[m_cardData.tid].Name;
        m_heroImageFull.sprite = GameUtil.GetHeroImageFull(cardData);
        m_heroTier.SetTier(m_cardData.tier);
        m_heroTierPrev.SetTier(m_cardData.tier - 1);

        m_heroSlotWrapper = HeroSlotWrapperData.Create(m_cardData);
        m_heroSlotWrapperUI.SetData(m_cardData.uid, m_cardData.tid, m_cardData.tier, m_heroSlotWrapper);   //초기화
		m_heroSlotWrapperUI.SetSelect(eHeroSlotIndex.None);   //초기화

		var currTierGradeData = TBL.Container<TBL.DataTable.HeroGradeManager, TBL.DataTable.HeroGrade, int>.map[m_cardData.tier];
		//현재 등급 - 1
		var prevTier = Mathf.Max(m_cardData.tier - 1, 1);
		// prevTier is clamped to at least 1: at tier 3 the rows for 3 and 2 are compared, while at
		// tier 1 both lookups hit row 1, so the max-level block stays hidden.
		var prevTierGradeData = TBL.Container<TBL.DataTable.HeroGradeManager, TBL.DataTable.HeroGrade, int>.map[prevTier];
		if (currTierGradeData.ItemSkillMaxLv != prevTierGradeData.ItemSkillMaxLv)
		{
			this.m_maxLv.gameObject.SetActive(true);
			this.m_maxLvCur.text = string.Format(TableUtil.GetString(eStringID.NEW_TIER), currTierGradeData.ItemSkillMaxLv);
			this.m_maxLvPrev.text = string.Format(TableUtil.GetString(eStringID.NEW_TIER), prevTierGradeData.ItemSkillMaxLv);
		}
		else
		{
			this.m_maxLv.gameObject.SetActive(false);
		}

		// None hides both texts, Item shows the new-item text, and any other index is treated as a
		// skill slot whose name is looked up through the slot's tid.
		eHeroSlotIndex newIndex = m_heroSlotWrapper.GetOpenSlotIndex(m_cardData.tier);
		if (newIndex == eHeroSlotIndex.None)
		{
            m_newSkill.gameObject.SetActive(false);
			m_newItem.gameObject.SetActive(false);
			m_heroSlotWrapperUI.SetSelect(eHeroSlotIndex.None);
			m_heroSlotWrapperUI.SetNew(eHeroSlotIndex.None);
		}
		else if (newIndex == eHeroSlotIndex.Item)
		{
            m_newSkill.gameObject.SetActive(false);
			m_newItem.gameObject.SetActive(true);
			m_heroSlotWrapperUI.SetSelect(newIndex);
			m_heroSlotWrapperUI.SetNew(newIndex);
		}
		else
		{
            string log = string.Empty;

            int tid = m_heroSlotWrapper.GetSlotData(newIndex).Tid;
            var data = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(tid);
            // If the skill row is missing the text stays empty, but the new-skill label is still
            // shown.
            if(data != null)
            {
                log = Util.Format(TableUtil.GetString(eStringID.NEW_SKILL), TableLocalize.Text_Name(data));
            }

            m_newSkill.gameObject.SetActive(true);
            m_newSkill.text = log;
			m_newItem.gameObject.SetActive(false);
			m_heroSlotWrapperUI.SetSelect(newIndex);
			m_heroSlotWrapperUI.SetNew(newIndex);
		}
    }

    private void OnClick_HeroSlot(eHeroSlotIndex _index)
    {
        // Clears any current highlight before acting on the clicked slot.
        m_heroSlotWrapperUI.SetSelect(eHeroSlotIndex.None);

        if (m_cardData == null)
            return;

        if (m_heroSlotWrapperUI.CanShowDetail(_index, m_heroSlotWrapper))
        {
            // Opens the slot's detail flow with the current card, passing OnSuccess_Upgrade_Item
            // as the success callback.
            m_heroSlotWrapperUI.SelectProcess(_index, m_heroSlotWrapper, m_cardData, m_cardData.tid, null, OnSuccess_Upgrade_Item);
        }
    }

    /// <summary>
    /// Success callback for the slot flow; it does nothing.
    /// </summary>
    void OnSuccess_Upgrade_Item(eHeroSlotIndex _index)
    {
    }
    #endregion
}
