/*
 * Shows one hero card's training status and lets the player train once, train all, tier up or
 * activate the hero, then reports which action was chosen. ShowUIHelper packs the card tid, card
 * data, result callback and optional navigation callbacks into an object array, and ShowUI unpacks
 * it by position. InitOnce wires the buttons and caches the widgets a single time. UpdateUI
 * redraws everything from the current card data and turns on one group of layout objects chosen by
 * the trainable state. Button handlers store m_result and hide the popup, and HideUI then hands
 * m_result, the tid and the card data to the result callback.
 */
using System;
using UnityLog = NLib.Log;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIPopUp_TrainInfo : UIPopupBase
{
	/// <summary>
	/// Optional handlers for the left and right navigation arrows. Each one receives this popup
	/// instance, and a null handler or a null NaviCallback makes that arrow do nothing.
	/// </summary>
	public class NaviCallback
	{
		public System.Action<UIPopUp_TrainInfo> onClickLeft;
		public System.Action<UIPopUp_TrainInfo> onClickRight;
	}

	/// <summary>
	/// The value passed to the result callback when the popup hides. None means it was closed
	/// without choosing an action.
	/// </summary>
	public enum eResult
	{
		None,

		TierUp,
		TrainAll,
		Train,
		ActivateHero,
	}

	public delegate void OnResult_Delegate(eResult _btn_id, int _card_tid, Net.CardData _card_data);

	/// <summary>
	/// Keys for the GameObjects that UpdateUI switches on or off. InitOnce maps every one of the
	/// ten keys to a child object.
	/// </summary>
	private enum eLayout
	{
		RemainTrainText,
		AdditionalTrainText,
		TierUpRoot,
		TrainRoot,
		BtnTrain,
		BtnTrainAll,
		NotEnoughSoul,
		NotEnoughUserGrade,
		OnAltar,
		CanActivate,
	}

	/// <summary>
	/// The table id used to look up card table data and the hero image. It is set by ShowUI or
	/// ReloadUI.
	/// </summary>
	[SerializeField]
	private int m_cardTid;
	/// <summary>
	/// ManagedRefresh may replace this with a fresh instance found by uid.
	/// </summary>
	[SerializeField]
	private Net.CardData m_cardData;
	private NaviCallback m_naviCallback;

	//GUI
	eResult m_result;
	OnResult_Delegate m_OnResult_Event = null;

	Image m_heroImageFull;
	Image m_HeroTier;
	Text m_HeroName;
	Dictionary<eLayout, GameObject> m_layout;

	Text m_haveHeroPiece;
	Text m_priceTrainPiece;
	Text m_remainTrainCount;
	UIHeroStat m_heroStat;
	Text m_skillCategory0_text;
	Text m_skillCategory1_text;
	Text m_skillCategory2_text;
	Graphic m_skillCategory0_Color;
	Graphic m_skillCategory1_Color;
	Graphic m_skillCategory2_Color;
	Text m_priceTrainAllHeroSoul;
	Text m_priceTrainTime;
	UISoulzButton m_trainOnceBtnArea;
	UIHeroTier m_tier_Prev;
	UIHeroTier m_tier_Curr;
	Text m_notEnoughUserGrade;

	private bool m_inited = false;
	/// <summary>
	/// ShowUI calls this on every open, so the m_inited guard keeps listeners and added components
	/// from being attached more than once.
	/// </summary>
	public override void InitOnce()
	{
		if (m_inited)
		{
			return;
		}

		transform.FindChild<UISoulzButton>("Navi/Right/btn_Area").onClick.AddListener(OnClick_NaviRight);
		transform.FindChild<UISoulzButton>("Navi/Left/btn_Area").onClick.AddListener(OnClick_NaviLeft);

		transform.FindChild<UISoulzButton>("Close_button/btn_Area").onClick.AddListener(OnClick_Close);
    	transform.FindChild<UISoulzButton>("TierUp/TierUpButton/btn_area").onClick.AddListener(() => { OnClick_Btn(eResult.TierUp); });
		transform.FindChild<UISoulzButton>("Train/GeneralTrain/Active_button/btnInfo").onClick.AddListener(() => { OnClick_Btn(eResult.ActivateHero); });
		transform.FindChild<UISoulzButton>("Info_button/btn_Area").onClick.AddListener(() => { OnClick_CardInfo(); });
		// The reference is kept because ShowUI passes this button to the tutorial manager.
		m_trainOnceBtnArea = transform.FindChild<UISoulzButton>("Train/GeneralTrain/TrainButton/btn_area");
		m_trainOnceBtnArea.onClick.AddListener(() => { OnClick_Btn(eResult.Train); });
		transform.FindChild<UISoulzButton>("Train/GeneralTrain/TrainAllButton/btn_area").onClick.AddListener(() => { OnClick_TrainAll(); });

    	m_HeroName = transform.FindChild<Text>("HeroName");
    	m_HeroTier = transform.FindChild<Image>("TierSlot/HeroGrade_roman");

    	m_heroImageFull = transform.FindChild<Image>("HeroIllust_root/Image");

    	// Dictionary.Add throws on a duplicate key, so each eLayout key must be added exactly once
    	// here.
    	m_layout = new Dictionary<eLayout, GameObject>();
    	m_layout.Add(eLayout.CanActivate, transform.Find("Train/GeneralTrain/Active_button").gameObject);
    	m_layout.Add(eLayout.AdditionalTrainText, transform.Find("Train/GeneralTrain/Additional").gameObject);
    	m_layout.Add(eLayout.RemainTrainText, transform.Find("Train/GeneralTrain/Basic").gameObject);
    	m_layout.Add(eLayout.NotEnoughSoul, transform.Find("Train/GeneralTrain/NotSoul").gameObject);
		m_layout.Add(eLayout.OnAltar, transform.Find("Train/GeneralTrain/OnAltar").gameObject);
		m_layout.Add(eLayout.TierUpRoot, transform.Find("TierUp").gameObject);
		m_layout.Add(eLayout.BtnTrainAll, transform.Find("Train/GeneralTrain/TrainAllButton").gameObject);
		m_layout.Add(eLayout.BtnTrain, transform.Find("Train/GeneralTrain/TrainButton").gameObject);
		m_layout.Add(eLayout.NotEnoughUserGrade, transform.Find("Train/GeneralTrain/UserGrade").gameObject);
		m_layout.Add(eLayout.TrainRoot, transform.Find("Train").gameObject);

		m_haveHeroPiece = transform.FindChild<Text>("Train/CurrentSoul/SoulCount_num");
		m_priceTrainPiece = transform.FindChild<Text>("Train/Soul4Train/SoulCount_num");
		m_remainTrainCount = transform.FindChild<Text>("Train/GeneralTrain/Basic/Times_num");
		// A new UIHeroStat component is added to the Stats child and must be initialised before
		// UpdateUI calls SetUI on it.
		m_heroStat = transform.Find("Train/Stats").gameObject.AddComponent<UIHeroStat>();
		m_heroStat.InitOnce();

		//스킬 카테고리 - 텍스트, 속성 아이콘
    	m_skillCategory0_text = transform.FindChild<Text>("Train/SkillBook/SkillCategory/Category0/HeroName_text");
    	m_skillCategory1_text = transform.FindChild<Text>("Train/SkillBook/SkillCategory/Category1/HeroName_text");
    	m_skillCategory2_text = transform.FindChild<Text>("Train/SkillBook/SkillCategory/Category2/HeroName_text");
    	m_skillCategory0_Color = transform.FindChild<Image>("Train/SkillBook/SkillCategory/Category0/CategoryBG");
    	m_skillCategory1_Color = transform.FindChild<Image>("Train/SkillBook/SkillCategory/Category1/CategoryBG");
    	m_skillCategory2_Color = transform.FindChild<Image>("Train/SkillBook/SkillCategory/Category2/CategoryBG");

    	//수련 버튼
    	m_priceTrainAllHeroSoul = transform.FindChild<Text>("Train/GeneralTrain/TrainAllButton/HeroSoul_num");
    	m_priceTrainTime = transform.FindChild<Text>("Train/GeneralTrain/TrainButton/Time_text");

    	//티어업 박스
    	m_tier_Prev = transform.Find("TierUp/TierSlot0").gameObject.AddComponent<UIHeroTier>();
    	m_tier_Curr = transform.Find("TierUp/TierSlot1").gameObject.AddComponent<UIHeroTier>();

    	m_notEnoughUserGrade = transform.FindChild<Text>("Train/GeneralTrain/UserGrade/Title_text");

		m_TitleTopPanel = UIBase.CreateTitleTop(transform);
		// OnClick_Exit 이벤트와 OnClick_Return 이벤트를 같은 함수로 맵핑해두어 예전 코드를 보존하고자 했습니다. 무시 가능.
		m_TitleTopPanel.InitOnce(OnClick_Close, OnClick_Close, PopUp_SoulCashPanel, PopUp_HelpPanel, null);

		m_inited = true;
	}
	
	/// <summary>
	/// The array order must match the indexes ShowUI reads: 0 is the tid, 1 the card data, 2 the
	/// result callback and 3 the navigation callbacks.
	/// </summary>
	public static void ShowUIHelper(int _card_tid, Net.CardData _card_data,
	                                OnResult_Delegate _OnResult_Event,
	                                NaviCallback _navi_Event = null)
	{
		object[] param = new object[]
		{
			_card_tid,
			_card_data,
			_OnResult_Event,
			_navi_Event,
		};
		UIManager.Instance.ShowUI<UIPopUp_TrainInfo>(param);
	}

	/// <summary>
	/// InitOnce runs first so the widgets and title panel exist before the parameters are applied.
	/// Index 0 is unboxed, so it must hold an int.
	/// </summary>
	public override void ShowUI(params object[] _params)
	{
		InitOnce();
		base.ShowUI(_params);

		//인자 할당
		m_cardTid = (int)_params[0];
		m_cardData = (Net.CardData)_params[1];
		m_OnResult_Event = (OnResult_Delegate)_params[2];
		m_naviCallback = (NaviCallback)_params[3];
		
		// The result is reset so a choice from an earlier opening is not reported again.
		m_result = eResult.None;
		
		m_TitleTopPanel.SetData(eTitleMenuID.UIPopup_TrainInfo);

		//GUI init하자마자 그리는 경우 이하 아이템은 SetData 다음에 와야 합니다.
		TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIPopup_CardInfo_HeroTrainStart, m_trainOnceBtnArea);
    }

	/// <summary>
	/// Drawing waits until the base post-process has run, after ShowUI has stored the card.
	/// </summary>
	public override void ShowUI_PostProcess()
	{
		base.ShowUI_PostProcess();
		UpdateUI();
	}

	/// <summary>
	/// The stored card reference may be out of date after a data refresh. It is looked up again by
	/// uid, and the old one is kept if the lookup finds nothing.
	/// </summary>
	public override void ManagedRefresh()
	{
		base.ManagedRefresh();

		//Reference를 다시 받아옴
		if (m_cardData != null)
		{
			Net.CardData cardData = SoulzData.FindCard(m_cardData.uid);
			if (cardData != null) m_cardData = cardData;
		}

		UpdateUI();
	}

	/// <summary>
	/// Switches to another card without reopening. The result callback, the navigation callbacks
	/// and m_result stay as they are.
	/// </summary>
	public void ReloadUI(int _card_tid, Net.CardData _card_data)
	{
		m_cardTid = _card_tid;
		m_cardData = _card_data;
		UpdateUI();
	}

	private void UpdateUI()
	{
		// Only the error is logged when grade or card data is missing, and the method then
		// continues.
		int tier = GameUtil.GetCardTierOrDefaultTier(m_cardData);
		var dat_grade = TBL.DataTable.HeroGradeManager.GetData(tier);
		if (dat_grade == null)
		{
			UnityLog.Error($"dont exist card_grade dat. please invoke CreateTestData onlyOnce on LobbyScene. tier : {tier}");
		}

		var dat_card = TBL.DataTable.CardManager.GetData(m_cardTid);
		if (dat_card == null)
		{
			UnityLog.Error($"dont exist card dat tid : {m_cardTid}");
		}

		HeroTrainableResult outTrainData;
		// Fills outTrainData with the trainable state, the remaining count and the piece prices
		// that the rest of this method shows.
		GameUtil.CanTrainableCard(m_cardData, out outTrainData);

		// Stays 0 when there is no card data.
		int haveHeroSoul = 0;
		if (m_cardData != null)
		{
			haveHeroSoul = m_cardData.piece_cnt;
		}
		HeroSlotWrapperData wrapperData = HeroSlotWrapperData.Create(m_cardData);
		// At max tier with all training done, only additional-train stats are shown. Otherwise the
		// preview compares the card with a copy that has one more training, so a count of 3 is
		// shown next to 4. The increment is applied to the copy, so m_cardData keeps its own
		// count.
		if (outTrainData.IsMaxTierAndAlltrained())
		{
			m_heroStat.SetUI_AdditionalTrain(m_cardData);
		} 
		else
		{
			var copy_cardData = m_cardData.ShallowCopy();
			copy_cardData.training_cnt++;
			m_heroStat.SetUI(m_cardData, copy_cardData);
		}

        m_skillCategory0_text.text = TableUtil.GetSkillCategoryText(wrapperData.SkillSlotData_1.SkillClass);
        m_skillCategory1_text.text = TableUtil.GetSkillCategoryText(wrapperData.SkillSlotData_2.SkillClass);
        m_skillCategory2_text.text = TableUtil.GetSkillCategoryText(wrapperData.SkillSlotData_3.SkillClass);
        
        m_skillCategory0_Color.color = TableUtil.GetSkillClassColor(wrapperData.SkillSlotData_1.SkillClass);
        m_skillCategory1_Color.color = TableUtil.GetSkillClassColor(wrapperData.SkillSlotData_2.SkillClass);
        m_skillCategory2_Color.color = TableUtil.GetSkillClassColor(wrapperData.SkillSlotData_3.SkillClass);

        m_HeroTier.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.General_Icon, dat_grade.GradeIcon);
		m_HeroName.text = TableLocalize.Text_Name(dat_card);

		//hero illust - parts
		m_heroImageFull.sprite = GameUtil.GetHeroImageFull(dat_card);
        m_heroImageFull.color = GameUtil.GetHeroImageColor(m_cardTid, m_cardData);

		m_haveHeroPiece.text = haveHeroSoul.ToString();
		m_remainTrainCount.text = outTrainData.remainTrainCount.ToString();
		m_priceTrainPiece.text = outTrainData.priceTrain_Piece.ToString();
		m_priceTrainTime.text = Util.ConvertMinuteTimeToString(dat_grade.RequestedTime);
		// Shows owned pieces against the train-all price, so 12 owned and a price of 30 displays
		// "12/30".
		m_priceTrainAllHeroSoul.text = haveHeroSoul + "/" + outTrainData.priceTrainAll_Piece;

		// Every group is hidden first, and then only one branch turns its groups on. The else-if
		// order sets the priority: activation wins over every train state. If no branch matches,
		// all groups stay hidden.
		m_layout.Values.ToList().ForEach(it => it.SetActive(false));
		if (GameUtil.CanActivateHero(m_cardData.uid, m_cardData.tid))
		{
			m_layout[eLayout.TrainRoot].SetActive(true);
			m_layout[eLayout.CanActivate].SetActive(true);
			m_layout[eLayout.RemainTrainText].SetActive(true);
		}
		else if (outTrainData.state == eTrainableState.AlreadyTraining)
		{
			m_layout[eLayout.TrainRoot].SetActive(true);
			m_layout[eLayout.OnAltar].SetActive(true);
			m_layout[eLayout.RemainTrainText].SetActive(true);
		}
		else if (outTrainData.state == eTrainableState.NotEnoughUserGrade)
		{
			m_layout[eLayout.TrainRoot].SetActive(true);
			m_layout[eLayout.NotEnoughUserGrade].SetActive(true);
			m_layout[eLayout.RemainTrainText].SetActive(true);
			m_notEnoughUserGrade.text = Util.Format(TableUtil.GetString(eStringID.NOT_ENOUGH_USER_GRADE), outTrainData.needUserGrade);
		}
		else if (outTrainData.state == eTrainableState.NotEnoughHeroPieces)
		{
			m_layout[eLayout.TrainRoot].SetActive(true);
			m_layout[eLayout.NotEnoughSoul].SetActive(true);
			m_layout[eLayout.RemainTrainText].SetActive(true);
		}
		else if (outTrainData.state == eTrainableState.CanTrain)
		{
			m_layout[eLayout.TrainRoot].SetActive(true);
			m_layout[eLayout.BtnTrain].SetActive(true);
			// Inside CanTrain, the additional-train text replaces the remaining-count text once
			// the card is at max tier and fully trained. The train-all button appears only when
			// IsShowTranAllButton allows it for the owned pieces.
			if (outTrainData.IsMaxTierAndAlltrained())
				m_layout[eLayout.AdditionalTrainText].SetActive(true);
			else
				m_layout[eLayout.RemainTrainText].SetActive(true);
			if (outTrainData.IsShowTranAllButton(haveHeroSoul))
				m_layout[eLayout.BtnTrainAll].SetActive(true);
		}
		else if (outTrainData.state == eTrainableState.CanTierUp)
		{
			// TrainRoot stays hidden here. The two tier slots show the current tier and the next
			// one, so tier 2 is shown next to 3.
			m_layout[eLayout.TierUpRoot].SetActive(true);
			m_layout[eLayout.RemainTrainText].SetActive(true);
			m_tier_Prev.SetTier(tier);
			m_tier_Curr.SetTier(tier + 1);
		}
	}

	void OnClick_NaviLeft()
	{
		if (m_naviCallback != null && m_naviCallback.onClickLeft != null)
			m_naviCallback.onClickLeft(this);
	}

	void OnClick_NaviRight()
	{
		if (m_naviCallback != null && m_naviCallback.onClickRight != null)
			m_naviCallback.onClickRight(this);
	}

	/// <summary>
	/// Stores the chosen action. HideUISelf then leads to HideUI, which reports the action.
	/// </summary>
	void OnClick_Btn(eResult _ret)
	{
		m_result = _ret;
		HideUISelf();
	}

	/// <summary>
	/// Asks for confirmation first. Only Yes sets TrainAll and closes; any other answer leaves the
	/// popup open with m_result unchanged.
	/// </summary>
	void OnClick_TrainAll()
	{
		UIPopUp_AskPanel_AllTrain.ShowUIHelper(m_cardData,
		                                       delegate(UIPopUp_AskPanel_AllTrain.eAskResult __ask_result)
		{
			if (__ask_result == UIPopUp_AskPanel_AllTrain.eAskResult.Yes)
			{
				m_result = eResult.TrainAll;
				HideUISelf();
			}
		});
	}

	/// <summary>
	/// Opens card info without navigation callbacks. Only its TrainAll result closes this popup as
	/// TrainAll; other results leave this popup open.
	/// </summary>
	void OnClick_CardInfo()
	{
		UIPopUp_CardInfo.ShowUIHelper(UIPopUp_CardInfo.eOpenType.HeroTrain
			, m_cardTid
			, m_cardData
			, null/*naviCallback*/
			, delegate(UIPopUp_CardInfo.eResult __ret, Net.CardData __card_data)
		{
			switch (__ret)
			{
				case UIPopUp_CardInfo.eResult.TrainAll:
					m_result = eResult.TrainAll;
					HideUISelf();
					break;
			}
		});
	}

	/// <summary>
	/// Closing without an action reports None.
	/// </summary>
	void OnClick_Close()
	{
		m_result = eResult.None;
		HideUISelf();
	}
	
	public override void OnEscapeKeyPress()
	{
		m_result = eResult.None;
		HideUISelf();
	}
	
	/// <summary>
	/// The base hide runs first, and then the callback fires. This happens on every hide, whether
	/// an action was chosen or the popup was just closed.
	/// </summary>
	public override void HideUI()
	{
		base.HideUI();
		
		if (m_OnResult_Event != null)
		{
			m_OnResult_Event(m_result, m_cardTid, m_cardData);
		}
	}

}
