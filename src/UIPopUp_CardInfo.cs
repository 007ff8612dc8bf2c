/*
 * Shows the details of one card in a Unity popup. For magic and unit cards it shows an info panel;
 * for hero cards it also offers train, train-all, tier-up, activate and shortcut buttons, chosen
 * by scene, open type and card state. Callers go through the static ShowUIHelper overloads, which
 * pack seven values into an object array for UIManager.ShowUI_N; ShowUI unpacks them by index, so
 * the packing order and the casts must stay in step. InitOnce binds child objects and listeners.
 * ReloadUI and ManagedRefresh both end in UpdateUI, which hides every layout entry and then turns
 * on only those that apply. HideUI reports m_result and the current card data to the stored result
 * delegate.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.UI;
using TBL;

public class UIPopUp_CardInfo : UIPopupBase
{
	/// <summary>
	/// Called from HideUI with m_result, which stays None unless the train-all confirmation was
	/// accepted, and with whatever m_cardData holds at that moment.
	/// </summary>
	public delegate void OnResult_Delegate(eResult _ret, Net.CardData _card_data);

	bool m_inited = false;
	/// <summary>
	/// The three-argument ShowUIHelper overload sets this to -1 and the item and navi overloads set
	/// it to 0; in the gid 10 branch of UpdateUI a negative value hides the exp gauge.
	/// </summary>
	int m_exp = 0;
	[SerializeField] private eOpenType m_openType = eOpenType.None;
	[SerializeField] private int m_cardTid = 0;
	[SerializeField] private Net.CardData m_cardData = null;
	private NaviCallback m_naviCallback = null;
	/// <summary>
	/// ShowUI resets this to None each time; only the Yes answer in OnClick_HeroTrainAll sets
	/// TrainAll.
	/// </summary>
	private eResult m_result = eResult.None;
	private OnResult_Delegate m_OnResult_Handler = null;
	private Net.ItemData m_selectItem = null;

	enum eLayout
	{
		TrainAll = 0,
		TrainOnce,
		TierUp,
		GotoTrain,
		GotoTemple,
		RedDot_Trainable_Hero,
		RedDot_Buyable_Hero,
		ActivateHeroButton,
	}
	/// <summary>
	/// UpdateUI turns off every value here first, then re-enables the entries that apply; the keys
	/// are added once in InitOnce, and Dictionary.Add would throw on a duplicate key.
	/// </summary>
	private Dictionary<eLayout, GameObject> m_layout = new Dictionary<eLayout, GameObject>();

	private Text m_trainAllNeedSoul = null;
	private Text m_trainAllTime = null;
	private Text m_trainOnceNeedTime = null;

	GameObject m_naviRoot = null;

	Transform m_cardRoot = null;
	UICardBase_N m_cardObject = null;

	GameObject m_heroInfo_Train = null;
	GameObject m_heroInfo_Soul = null;

	private Slider m_ExpGuage = null;
	private Text m_ExpGuageText = null;
	private Image m_ExpGuageTier_Now = null;
	private Image m_ExpGuageTier_Next = null;
	private Text m_ClanCardText = null;

	public enum eHeroTab
	{
		None = 0,
		Item,
		Stat,
		Bg,
		Soul_Item,
	}

	/// <summary>
	/// ShowUI resets this to Item, but ReloadUI and ManagedRefresh keep it, so a refresh or navi
	/// step stays on the tab the user picked.
	/// </summary>
	private eHeroTab m_lastHeroTab = eHeroTab.Item;
	/// <summary>
	/// Content panels per tab, paired by key with the buttons in the next dictionary; SetHeroTab
	/// walks both to show one panel and mark one button.
	/// </summary>
	private Dictionary<eHeroTab, GameObject> m_heroTab_Dic = new Dictionary<eHeroTab, GameObject>();
	private Dictionary<eHeroTab, UISoulzButton> m_heroTabBtn_Dic = new Dictionary<eHeroTab, UISoulzButton>();

	private UICardInfo_Hero m_heroInfo = null;
	private UICardInfo_Magic m_magicInfo = null;
	private UICardInfo_Unit m_unitInfo = null;

	private Text m_heroTab_Bg_Title = null;

	UISoulzButton m_trainOnceBtnArea = null;
	UISoulzButton m_activateHeroBtnArea = null;
	Text m_ActivateHeroNeedHeroSoul = null;

	GameObject m_soulItemBtn = null;

	public override bool IsParantClose()
	{
		return true;
	}

	public override void InitOnce()
	{
		// Without this guard a second call would add every click listener again and Dictionary.Add
		// would throw on the existing layout keys.
		if (m_inited)
			return;

		m_layout.Clear();

		// The sub-panel components are attached at runtime rather than found, which is one more
		// reason this block must run only once.
		m_heroInfo = transform.Find("BotSection/HeroInfo").gameObject.AddComponent<UICardInfo_Hero>();
		m_heroInfo.InitOnce();

		m_magicInfo = transform.Find("BotSection/TacticInfo").gameObject.AddComponent<UICardInfo_Magic>();
		m_magicInfo.InitOnce();

		m_unitInfo = transform.Find("BotSection/TroopInfo").gameObject.AddComponent<UICardInfo_Unit>();
		m_unitInfo.InitOnce();

		UISoulzButton open_zoom_btn = null;

		// 영웅 교육 버튼
		m_layout.Add(eLayout.TrainOnce, transform.Find("BotSection/HeroInfo/HeroInfo/TrainButton").gameObject);
		m_trainOnceBtnArea = transform.FindChild<UISoulzButton>("BotSection/HeroInfo/HeroInfo/TrainButton/btn_area");
		m_trainOnceBtnArea.onClick.AddListener(OnClick_HeroTrain);
		m_trainOnceNeedTime = transform.FindChild<Text>("BotSection/HeroInfo/HeroInfo/TrainButton/Time_text");
		
		// 한번에 교육 버튼
		m_layout.Add(eLayout.TrainAll, transform.Find("BotSection/HeroInfo/HeroInfo/TrainAllButton").gameObject);
		open_zoom_btn = transform.FindChild<UISoulzButton>("BotSection/HeroInfo/HeroInfo/TrainAllButton/btn_area");
		open_zoom_btn.onClick.AddListener(OnClick_HeroTrainAll);
		m_trainAllTime = transform.FindChild<Text>("BotSection/HeroInfo/HeroInfo/TrainAllButton/Time_text");
		m_trainAllNeedSoul = transform.FindChild<Text>("BotSection/HeroInfo/HeroInfo/TrainAllButton/HeroSoul_num");

		// 영웅 티어업 버튼
		m_layout.Add(eLayout.TierUp, transform.Find("BotSection/HeroInfo/HeroInfo/TierUpButton").gameObject);
		open_zoom_btn = transform.FindChild<UISoulzButton>("BotSection/HeroInfo/HeroInfo/TierUpButton/btn_area");
		open_zoom_btn.onClick.AddListener(OnClick_HeroTierUp);

		// 교육하러 가기 버튼
		m_layout.Add(eLayout.GotoTrain, transform.Find("BotSection/HeroInfo/HeroInfo/GotoButton/GotoTrainButton").gameObject);
		open_zoom_btn = transform.FindChild<UISoulzButton>("BotSection/HeroInfo/HeroInfo/GotoButton/GotoTrainButton/btn_area");
		open_zoom_btn.onClick.AddListener(OnClick_GotoTrain);

		// 사원에서 만나기 버튼
		m_layout.Add(eLayout.GotoTemple, transform.Find("BotSection/HeroInfo/HeroInfo/GotoButton/GotoTempleButton").gameObject);
		open_zoom_btn = transform.FindChild<UISoulzButton>("BotSection/HeroInfo/HeroInfo/GotoButton/GotoTempleButton/btn_area");
		open_zoom_btn.onClick.AddListener(OnClick_GotoTemple);

		// 닫기
		transform.FindChild<UISoulzButton>("BotSection/HeroInfo/Close_button/btn_Area").onClick.AddListener(OnClick_Close);
		transform.FindChild<UISoulzButton>("BotSection/TacticInfo/Close_button/btn_Area").onClick.AddListener(OnClick_Close);
		transform.FindChild<UISoulzButton>("BotSection/TroopInfo/Close_button/btn_Area").onClick.AddListener(OnClick_Close);
		transform.FindChild<UISoulzButton>("MidSection/btn_Close").onClick.AddListener(OnClick_Close);
		// The close buttons in the mid and top sections are visible only while the battleNet scene
		// is active.
		transform.FindChild<UISoulzButton>("MidSection/btn_Close").gameObject.SetActive(SoulzMain.IsActiveScene(SceneName.battleNet));

		transform.FindChild<UISoulzButton>("TopSection/btn_Close").onClick.AddListener(OnClick_Close);
		transform.FindChild<UISoulzButton>("TopSection/btn_Close").gameObject.SetActive(SoulzMain.IsActiveScene(SceneName.battleNet));

		// OnClick_Close is passed for the first two callbacks of the title bar, so both of those
		// paths close this popup.
		CreateTitleTop().InitOnce(OnClick_Close, OnClick_Close, PopUp_SoulCashPanel, PopUp_HelpPanel, null);

		// 영웅 탭
		m_heroTabBtn_Dic.Clear();
		m_heroTabBtn_Dic.Add(eHeroTab.Item, transform.FindChild<UISoulzButton>("BotSection/HeroInfo/HeroInfo/SkillInfo/btn_area"));
		m_heroTabBtn_Dic.Add(eHeroTab.Stat, transform.FindChild<UISoulzButton>("BotSection/HeroInfo/HeroInfo/HeroStats/btn_area"));
		m_heroTabBtn_Dic.Add(eHeroTab.Bg, transform.FindChild<UISoulzButton>("BotSection/HeroInfo/HeroInfo/AboutHero/btn_area"));
		m_heroTabBtn_Dic.Add(eHeroTab.Soul_Item, transform.FindChild<UISoulzButton>("BotSection/HeroInfo/HeroInfo/SoulItem/btn_area"));

		// Each lambda captures its own copy of the key, so each tab button opens its own tab.
		foreach (var data in m_heroTabBtn_Dic)
		{
			var value = data.Key;
			data.Value.onClick.AddListener(() => { OnClick_HeroTab(value); });
		}

		m_heroTab_Dic.Clear();
		m_heroTab_Dic.Add(eHeroTab.Stat, transform.Find("BotSection/HeroInfo/HeroInfo/Stats").gameObject);
		m_heroTab_Dic.Add(eHeroTab.Item, transform.Find("BotSection/HeroInfo/HeroInfo/SkillSlotList").gameObject);
		m_heroTab_Dic.Add(eHeroTab.Bg, transform.Find("BotSection/HeroInfo/HeroInfo/About").gameObject);
		m_heroTab_Dic.Add(eHeroTab.Soul_Item, transform.Find("BotSection/HeroInfo/HeroInfo/SoulItem_info").gameObject);

		m_heroTab_Bg_Title = transform.FindChild<Text>("BotSection/HeroInfo/HeroInfo/About/Title_text");

		m_soulItemBtn = transform.Find("BotSection/HeroInfo/HeroInfo/SoulItem").gameObject;

		transform.FindChild<UISoulzButton>("BotSection/Navi/Left/btn_Area").onClick.AddListener(OnClick_NaviLeft);
		transform.FindChild<UISoulzButton>("BotSection/Navi/Right/btn_Area").onClick.AddListener(OnClick_NaviRight);
		m_naviRoot = transform.Find("BotSection/Navi").gameObject;

		// 영웅 교육 가능
		m_layout.Add(eLayout.RedDot_Trainable_Hero, transform.Find("BotSection/HeroInfo/HeroInfo/Train/TrainAble").gameObject);
		m_heroInfo_Train = transform.Find("BotSection/HeroInfo/HeroInfo/Train").gameObject;
		open_zoom_btn = transform.FindChild<UISoulzButton>("BotSection/HeroInfo/HeroInfo/Train/TrainAble/btn_Area");
		open_zoom_btn.onClick.AddListener(OnClick_CanTrainHero);
		// 영웅 구매 가능
		m_layout.Add(eLayout.RedDot_Buyable_Hero, transform.Find("BotSection/HeroInfo/HeroInfo/HeroSoul/OnTemple").gameObject);
		m_heroInfo_Soul = transform.Find("BotSection/HeroInfo/HeroInfo/HeroSoul").gameObject;
		open_zoom_btn = transform.FindChild<UISoulzButton>("BotSection/HeroInfo/HeroInfo/HeroSoul/OnTemple/btn_Area");
		open_zoom_btn.onClick.AddListener(OnClick_CanBuyHero);

		m_ClanCardText = transform.FindChild<Text>("BotSection/HeroInfo/HeroInfo/ClanHero_text");
		m_ExpGuage = transform.FindChild<Slider>("BotSection/HeroInfo/HeroInfo/ExpGuage");
		m_ExpGuageText = transform.FindChild<Text>("BotSection/HeroInfo/HeroInfo/ExpGuage/EXP_num");
		m_ExpGuageTier_Now = transform.FindChild<Image>("BotSection/HeroInfo/HeroInfo/ExpGuage/TierSlot_Now/Icon/Roman_icon");
		m_ExpGuageTier_Next = transform.FindChild<Image>("BotSection/HeroInfo/HeroInfo/ExpGuage/TierSlot_Next/Icon/Roman_icon");

		transform.FindChild<UISoulzButton>("BotSection/HeroInfo/HeroInfo/Stats/SeeCard/btn_area").onClick.AddListener(OnClick_ShowCard);
		m_cardRoot = transform.FindChild<Transform>("BotSection/HeroInfo/HeroInfo/Stats/Card_root");

		// 영웅 활성화 
		m_layout.Add(eLayout.ActivateHeroButton, transform.Find("BotSection/HeroInfo/HeroInfo/ActivateHero").gameObject);
		m_activateHeroBtnArea = transform.FindChild<UISoulzButton>("BotSection/HeroInfo/HeroInfo/ActivateHero/btn_area");
		m_activateHeroBtnArea.onClick.AddListener(OnClick_Activate_Hero);
		transform.FindChild<Text>("BotSection/HeroInfo/HeroInfo/ActivateHero/Required_num");
		m_ActivateHeroNeedHeroSoul = transform.FindChild<Text>("BotSection/HeroInfo/HeroInfo/ActivateHero/Required_num");

		bool check_alive = GameUtil.CheckAssignAll(m_layout);

		m_inited = true;
	}

	static bool IsLocked()
	{
		// The tutorial lock applies only in the battleNet scene; in any other scene this returns
		// false.
		if (SoulzMain.IsActiveScene(SceneName.battleNet))
		{
			if (TutorialManager.Instance.IsLockedOnTutorial() == true)
				return true;
		}
		return false;
	}

	/// <summary>
	/// The overloads differ only in what they forward: this one passes the given exp, the next
	/// passes -1, and the item and navi overloads pass 0; only the item overload sets a selected
	/// item, and only the navi overload sets callbacks.
	/// </summary>
	public static void ShowUIHelper(eOpenType _type, int _tid, Net.CardData _card_data, int _exp)
	{
		OnResult_Delegate result = null;
		ShowUIHelperProcess(_type, _tid, _card_data, _exp, null, null, result);
	}

	public static void ShowUIHelper(eOpenType _type, int _tid, Net.CardData _card_data)
	{
		OnResult_Delegate result = null;
		ShowUIHelperProcess(_type, _tid, _card_data, -1, null, null, result);
	}

	public static void ShowUIHelper(eOpenType _type, int _tid, Net.CardData _card_data, Net.ItemData _selectItem)
	{
		OnResult_Delegate result = null;
		ShowUIHelperProcess(_type, _tid, _card_data, 0, null, _selectItem, result);
	}

	public static void ShowUIHelper(eOpenType _type, int _tid, Net.CardData _card_data, NaviCallback _naviCallback, OnResult_Delegate _resultCallback = null)
	{
		Net.ItemData selectItem = null;
		ShowUIHelperProcess(_type, _tid, _card_data, 0, _naviCallback, selectItem, _resultCallback);
	}

	static void ShowUIHelperProcess(eOpenType _type, int _tid, Net.CardData _card_data, int _exp, NaviCallback _naviCallback, Net.ItemData _selectItem, OnResult_Delegate _resultCallback)
	{
		// When locked, the popup is not shown and the result callback is never called.
		if (IsLocked() == true) return;

		// The order of this array must match the index casts in ShowUI: type, tid, card data, exp,
		// navi callback, selected item, result callback.
		object[] param = { _type, _tid, _card_data, _exp, _naviCallback, _selectItem, _resultCallback };
		UIManager.Instance.ShowUI_N<UIPopUp_CardInfo>(param);
	}

	public override void ShowUI(params object[] _params)
	{
		// InitOnce must run first because the tutorial buttons and sub-panel references used below
		// are assigned there.
		InitOnce();

		base.ShowUI(_params);

		// Moving to the last sibling draws the popup above the other children of its parent.
		transform.SetAsLastSibling();

		TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIPopup_CardInfo_HeroTrainStart, m_trainOnceBtnArea);
		TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIPopup_CardInfo_HeroSubTab_Item, m_heroTabBtn_Dic[eHeroTab.Item]);
		TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIPopup_CardInfo_HeroSlot_Item, m_heroInfo.m_heroSlotWrapperUI.GetBtnArea(eHeroSlotIndex.Item));

		// NOTE: 이 아래 코드 순서 변경 하지 마세요.
		m_openType = (eOpenType)_params[0];
		// Each cast unboxes by index, so a caller that packs a value of another type here causes
		// an InvalidCastException.
		m_cardTid = (int)_params[1];
		var card_data = (Net.CardData)_params[2];
		m_exp = (int)_params[3];
		m_naviCallback = (NaviCallback)_params[4];
		m_selectItem = (Net.ItemData)_params[5];
		m_OnResult_Handler = (OnResult_Delegate)_params[6];

		// The soul item tab button appears only when PublishSoulItem in the init table is above
		// zero.
		m_soulItemBtn.SetActive(TableUtil.InitData.PublishSoulItem > 0);

		m_lastHeroTab = eHeroTab.Item;

		m_result = eResult.None;

		// ReloadUI comes last because UpdateUI reads the open type, navi callback, exp and tab set
		// just above.
		ReloadUI(m_cardTid, card_data);
	}

	public override void ShowUI_PostProcess()
	{
		base.ShowUI_PostProcess();

		// m_selectItem is only non-null when the item overload of ShowUIHelper was used; the slot
		// is selected after the hero panel has been filled.
		if (null != m_selectItem)
		{
			SelectHeroSlot(m_selectItem);
		}
	}

	public override void ManagedRefresh()
	{
		base.ManagedRefresh();

		if (m_cardData != null)
		{
			// Re-fetching by uid picks up changed tier and piece counts after a refresh, instead
			// of redrawing the stale object.
			m_cardData = SoulzData.FindCard(m_cardData.uid);
		}
		ReloadUI(m_cardTid, m_cardData);
	}

	/// <summary>
	/// Public so that navi callbacks, which receive this popup, can switch to another card; the
	/// current hero tab is kept.
	/// </summary>
	public void ReloadUI(int _tid, Net.CardData _card_data)
	{
		m_cardTid = _tid;
		m_cardData = _card_data;

		UpdateUI();
	}

	private void UpdateUI()
	{
		// In scenes other than battleNet and lobby the title menu is left as it was.
		if (SoulzMain.IsActiveScene(SceneName.battleNet) == true)
			m_TitleTopPanel.SetData(eTitleMenuID.Popup_CardInfo_Battle);
		else if (SoulzMain.IsActiveScene(SceneName.lobby) == true)
			m_TitleTopPanel.SetData(eTitleMenuID.Popup_CardInfo_Lobby);

		// The previous card preview is destroyed on every update; SetHeroTab rebuilds it only when
		// the Stat tab is active.
		Util.DestoryGameObject(m_cardObject);

		m_layout.Values.ToList().ForEach(it => it.SetActive(false));
		// Navigation arrows appear only in the lobby and only when a NaviCallback was supplied,
		// which only the navi overload can do.
		if (SoulzMain.IsActiveScene(SceneName.lobby) == false || null == m_naviCallback)
			m_naviRoot.SetActive(false);
		else
			m_naviRoot.SetActive(true);

		m_heroInfo.gameObject.SetActive(false);
		m_magicInfo.gameObject.SetActive(false);
		m_unitInfo.gameObject.SetActive(false);

		// For a category other than Hero, Magic or Unit, all three info panels stay hidden.
		var card_category = DefineValue.GetCardCategory(m_cardTid);
		if (card_category == CardCategory.Hero)
		{
			// None is left over from a previous magic or unit card, so a hero falls back to the
			// Item tab.
			if (m_lastHeroTab == eHeroTab.None)
				m_lastHeroTab = eHeroTab.Item;
			// SetHeroTab runs before m_heroInfo.SetData, so ChangedHeroTab reaches the hero panel
			// before its new data does.
			SetHeroTab(m_lastHeroTab);

			m_heroInfo.gameObject.SetActive(true);
			m_heroInfo.SetData(m_cardTid, m_cardData, m_lastHeroTab);

			var cardTable = Table.cardList.GetData(m_cardTid);
			m_heroTab_Bg_Title.text = TableLocalize.Text_AbillityDesc(cardTable);

			// Cards with gid 10 skip the train and soul sections, show a text line and an exp
			// gauge instead, and return before any action button is chosen.
			if (m_cardData != null && m_cardData.gid == 10)
			{
				m_heroInfo_Train.SetActive(false);
				m_heroInfo_Soul.SetActive(false);
				m_ClanCardText.gameObject.SetActive(true);
				var ClanCardExp = TableUtil.ClanCardExp2Table(m_exp);

				// Example: m_exp 30 with ClanHeroExp 120 gives the text "30/120" and a slider
				// value of 0.25; an exp of -1 hides the gauge.
				if (ClanCardExp.ClanHeroExp <= 0 || m_exp < 0)
				{
					m_ExpGuage.gameObject.SetActive(false);
				}
				else
				{
					// The gauge stays hidden once the card tier reaches CurrentMaxTier from init
					// table row 1, even though its text and value are still set.
					m_ExpGuage.gameObject.SetActive(m_cardData.tier < Table.initData[1].CurrentMaxTier);
					m_ExpGuageText.text = string.Format("{0}/{1}", m_exp, ClanCardExp.ClanHeroExp);
					m_ExpGuage.value = ((float)m_exp / (float)ClanCardExp.ClanHeroExp);

					// ClanCardExp.ID is used as the hero grade key, ID for the current icon and ID
					// + 1 for the next; a missing row leaves the earlier sprite in place.
					var tier = Table.heroGradeList.GetData(ClanCardExp.ID);

					if (tier != null)
					{
						var thum = tier.GradeIcon;
						m_ExpGuageTier_Now.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.General_Icon, thum);
					}

					var next_tier = Table.heroGradeList.GetData(ClanCardExp.ID + 1);

					if (next_tier != null)
					{
						var thum = next_tier.GradeIcon;
						m_ExpGuageTier_Next.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.General_Icon, thum);
					}
				}

				return;
			}

			m_heroInfo_Train.SetActive(true);
			m_heroInfo_Soul.SetActive(true);
			m_ClanCardText.gameObject.SetActive(false);
			m_ExpGuage.gameObject.SetActive(false);

			// 카드UID는 처음부터 정보없이 전투씬에 진입할 때 UID가 0이다.
			ulong card_uid = 0;
			if (m_cardData != null)
				card_uid = m_cardData.uid;

			// Tier정보는 카드리스트나 인벤토리 같은 곳에 출력될 때 Tier정보가 0이다.
			int card_tier = 1;
			if (m_cardData != null)
				card_tier = m_cardData.tier;
			// The tier is clamped to at least 1, so the grade lookup below never uses 0 or a
			// negative key.
			if (card_tier <= 0)
				card_tier = 1;

			// 영혼조각
			int haveHeroPieceCount = 0;
			if (m_cardData != null)
				haveHeroPieceCount = m_cardData.piece_cnt;

			var grade = Table.heroGradeList.GetData(card_tier);

			bool is_active = GameUtil.IsActivateCard(card_uid, m_cardTid);
			// This flag holds the result of IsOtherUserCard; when it is true, neither of the lobby
			// button branches below runs.
			bool is_my_card = SoulzData.IsOtherUserCard(card_uid);
			bool is_arena_incard = SoulzData.IsArenaCard(m_cardData);

			HeroTrainableResult __result;
			// CanTrainableCard fills __result with the train state and the train-all piece price
			// used below.
			GameUtil.CanTrainableCard(m_cardData, out __result);

			int remain_train_count_to_nexttier = GameUtil.GetRemainTrainCountToNextTier(m_cardData);

			m_trainOnceNeedTime.text = Util.ConvertMinuteTimeToString(grade.RequestedTime);
			// Example: a grade RequestedTime of 60 minutes with 3 trainings left before the next
			// tier gives 180 minutes, formatted for display.
			m_trainAllTime.text = Util.ConvertMinuteTimeToString(grade.RequestedTime * remain_train_count_to_nexttier);
			// Shown as owned over needed, for example "5/12" with 5 pieces owned and a price of
			// 12.
			m_trainAllNeedSoul.text = haveHeroPieceCount + "/" + __result.priceTrainAll_Piece;

			// The buyable red dot is set before the lobby check, so it can also appear in other
			// scenes.
			if (GameUtil.IsInStock(eMarketID.Temple, m_cardTid))
			{
				m_layout[eLayout.RedDot_Buyable_Hero].SetActive(true);
			}

			// Outside the lobby only the information and red dot are shown, with no action
			// buttons.
			if (SoulzMain.IsActiveScene(SceneName.lobby) == false)
				return;

			if (m_cardData != null && m_cardData.gid == 10)
				return;

			// The order sets priority: an inactive hero gets only the activate button, then
			// tier-up, then the red dot and shortcut buttons.
			if (m_openType != eOpenType.HeroTrain && is_my_card == false && is_arena_incard == false)
			{
				if (is_active == false)
				{
					m_layout[eLayout.ActivateHeroButton].SetActive(true);
					ShowActivateHeroButton(haveHeroPieceCount);
				}
				else if (__result.state == eTrainableState.CanTierUp)
				{
					m_layout[eLayout.TierUp].SetActive(true);
				}
				else
				{
					// 교육 가능
					if (is_active && __result.state == eTrainableState.CanTrain)
						m_layout[eLayout.RedDot_Trainable_Hero].SetActive(true);
					// 영웅교육장으로 가는 버튼
					// 교육실 열려있지 않고
					// 활성화 되어있고
					// 교육 가능일 때만
					bool train_panel_active = UIManager.Instance.IsActiveUI<UITrainPanel_new>();
					// GotoTrain is hidden while the training panel is open, the same condition
					// OnClick_GotoTrain checks.
					if (is_active && !train_panel_active && __result.state == eTrainableState.CanTrain)
						m_layout[eLayout.GotoTrain].SetActive(true);
					// 영웅 사원으로 가기
					bool temple_panel_active = UIManager.Instance.IsActiveUI<UITemplePanel_new>();
					if (!temple_panel_active && GameUtil.IsInStock(eMarketID.Temple, m_cardTid))
						m_layout[eLayout.GotoTemple].SetActive(true);
				}
			}
			else if (m_openType == eOpenType.HeroTrain && is_my_card == false)
			{
				if (is_active == false)
				{
					m_layout[eLayout.ActivateHeroButton].SetActive(true);
					ShowActivateHeroButton(haveHeroPieceCount);
				}
				else if (__result.state == eTrainableState.CanTierUp)
				{
					m_layout[eLayout.TierUp].SetActive(true);
				}
				else if (__result.state == eTrainableState.CanTrain)
				{
					// 교육 가능
					m_layout[eLayout.TrainOnce].SetActive(true);
					// 영혼조각으로 한번에 교육하기
					if (__result.IsShowTranAllButton(haveHeroPieceCount))
						m_layout[eLayout.TrainAll].SetActive(true);
				}
			}
		}
		else if (card_category == CardCategory.Magic)
		{
			// With None no tab matches, so every tab button gets the normal layout and every tab
			// panel is hidden.
			SetHeroTab(eHeroTab.None);

			m_magicInfo.gameObject.SetActive(true);
			m_magicInfo.SetData(m_cardTid, m_cardData);
		}
		else if (card_category == CardCategory.Unit)
		{
			SetHeroTab(eHeroTab.None);

			m_unitInfo.gameObject.SetActive(true);
			m_unitInfo.SetData(m_cardTid, m_cardData);
		}
	}

	void ShowActivateHeroButton(int haveHeroPieceCount)
	{
		// The button only looks disabled when pieces are short; its listener stays attached, so
		// OnClick_Activate_Hero checks the cost again. Example: 3 pieces against a cost of 10
		// gives the disabled look, with 3 and 10 put into the currency format.
		int activateHeroCost = TableUtil.GetActivateHeroCost();

		if (haveHeroPieceCount < activateHeroCost)
			m_activateHeroBtnArea.SetLayoutDisable();
		else
			m_activateHeroBtnArea.SetLayoutNormal();

		m_ActivateHeroNeedHeroSoul.text = Util.Format(TableUtil.GetString(eStringID.CURRENCY_FORMAT), haveHeroPieceCount, activateHeroCost);
	}

	//===========================================================================================
	#region Event
	//===========================================================================================
	void OnClick_Close()
	{
		// The result handler, if any, fires from HideUI rather than here.
		HideUISelf();
	}

	void OnClick_HeroTierUp()
	{
		// On success the popup's GameObject is hidden while the tier-up result popup shows, and is
		// turned back on by that popup's callback; on failure nothing changes.
		Net.Instance.ReqTierUp(m_cardData, (__success, __cardData) =>
		{
			if (__success && __cardData != null)
			{
				gameObject.SetActive(false);
				UIPopUp_TierUpResult.ShowUIHelper(__cardData, () =>
				{
					gameObject.SetActive(true);
				});
			}
		});
	}

	/// <summary>
	///  HeroTrain에서 넘겨받으면 교육ON
	/// </summary>
	void OnClick_HeroTrain()
	{
		// The train buttons are laid out only for the HeroTrain open type; this guard keeps the
		// handler inert otherwise.
		if (m_openType != eOpenType.HeroTrain)
			return;

		if (m_cardData == null)
			return;

		// The start request goes through the training panel; if that panel cannot be found, the
		// click does nothing.
		UITrainPanel_new ui = UIManager.Instance.GetUI_N<UITrainPanel_new>();
		if (ui != null)
		{
			ui.ReqTrainStart(m_cardData);
		}
	}

	/// <summary>
	///  HeroTrain에서 넘겨받으면 영웅 풀 티어업 처리
	///  그 이외에서는 사용 안 함
	/// </summary>
	void OnClick_HeroTrainAll()
	{
		if (m_openType != eOpenType.HeroTrain)
			return;

		if (m_cardData == null)
			return;

		// This popup sends no request itself: on Yes it records TrainAll and hides, so HideUI
		// hands TrainAll to the caller's result handler.
		UIPopUp_AskPanel_AllTrain.ShowUIHelper(m_cardData, (UIPopUp_AskPanel_AllTrain.eAskResult __ask_result) =>
		{
			if (__ask_result == UIPopUp_AskPanel_AllTrain.eAskResult.Yes)
			{
				m_result = eResult.TrainAll;
				HideUISelf();
			}
		});
	}

	void OnClick_HeroTab(eHeroTab _tab)
	{
		SetHeroTab(_tab);
	}

	void SetHeroTab(eHeroTab _tab)
	{
		// Stored so that the next UpdateUI reopens the same tab.
		m_lastHeroTab = _tab;

		foreach (KeyValuePair<eHeroTab, UISoulzButton> data in m_heroTabBtn_Dic)
		{
			// The selected tab's button takes the disabled layout, which marks it as the current
			// one.
			if (data.Key == _tab)
				data.Value.SetLayoutDisable();
			else
				data.Value.SetLayoutNormal();
		}

		foreach (KeyValuePair<eHeroTab, GameObject> data in m_heroTab_Dic)
		{
			if (data.Key == _tab)
				data.Value.SetActive(true);
			else
				data.Value.SetActive(false);
		}

		// The card preview is built only for the Stat tab, because its root sits inside the Stats
		// panel.
		if (m_lastHeroTab == eHeroTab.Stat)
		{
			CreateHeroCard();
		}

		m_heroInfo.ChangedHeroTab(m_lastHeroTab);
	}

	void OnClick_GotoTrain()
	{
		// No-op when the training panel is already open, since the shortcut would only lead back
		// to it.
		if (UIManager.Instance.IsActiveUI<UITrainPanel_new>())
		{
			return;
		}

		// The null check skips the shortcut whenever no LobbyController instance exists.
		if (null != LobbyController.Instance)
			LobbyController.Instance.shortcutProcesserTrain.Play(m_cardTid);
	}

	void OnClick_GotoTemple()
	{
		if (UIManager.Instance.IsActiveUI<UITemplePanel_new>())
		{
			return;
		}

		if (null != LobbyController.Instance)
			LobbyController.Instance.Shortcut(LobbyMenu.Temple);
	}

	void OnClick_CanTrainHero()
	{
		// Asks a yes/no question with a table string; only Yes triggers the training shortcut for
		// this card.
		string desc = TableUtil.GetString(1000015078);
		UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.YesNo, desc, (ePopUpAskResult __ask_result) =>
		{
			switch (__ask_result)
			{
				case ePopUpAskResult.Yes:
					if (null != LobbyController.Instance)
						LobbyController.Instance.shortcutProcesserTrain.Play(m_cardTid);
					break;
			}
		});
	}

	void OnClick_CanBuyHero()
	{
		// Same pattern as above, but Yes opens the temple through the lobby shortcut.
		string desc = TableUtil.GetString(1000015079);
		UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.YesNo, desc, (ePopUpAskResult __ask_result) =>
		{
			switch (__ask_result)
			{
				case ePopUpAskResult.Yes:
					if (null != LobbyController.Instance)
						LobbyController.Instance.Shortcut(LobbyMenu.Temple);
					break;
			}
		});
	}

	void OnClick_NaviLeft()
	{
		// Passes this popup to the callback, so the owner can call ReloadUI with the neighbouring
		// card.
		if (null != m_naviCallback)
		{
			if (null != m_naviCallback.onClickLeft)
			{
				m_naviCallback.onClickLeft(this);
			}
		}
	}

	void OnClick_NaviRight()
	{
		if (null != m_naviCallback)
		{
			if (null != m_naviCallback.onClickRight)
			{
				m_naviCallback.onClickRight(this);
			}
		}
	}

	public override void HideUI()
	{
		base.HideUI();

		// Clearing the navi callback means a later show without one hides the arrows. The result
		// handler is not cleared; the next ShowUI replaces it from parameter 6.
		m_naviCallback = null;

		if (null != m_OnResult_Handler)
		{
			m_OnResult_Handler(m_result, m_cardData);
		}
	}

	void OnClick_ShowCard()
	{
		CreateHeroCard();
	}

	void CreateHeroCard()
	{
		// With no tid or no root there is nothing to draw, and any existing preview is kept.
		if (m_cardTid <= 0 || m_cardRoot == null)
			return;

		if (m_cardObject != null)
		{
			Util.DestoryGameObject(m_cardObject);
		}

		m_cardObject = null;

		if (m_cardData == null)
		{
			// Without server data, a card is built from the client table for this tid with a
			// second argument of 0, so the preview can still be drawn.
			var cardData = SoulzFactory.Instance.CreateCardDataFromClientTable(m_cardTid, 0);
			if (cardData != null)
			{
				m_cardObject = SoulzFactory.Instance.CreateUICard_Nx2(m_cardRoot, cardData);
			}
		}
		else
		{
			m_cardObject = SoulzFactory.Instance.CreateUICard_Nx2(m_cardRoot, m_cardData);
		}
	}

	//=====================================================
	void OnClick_Activate_Hero()
	{
		// 소울 카드 계산
		int haveHeroPieceCount = 0;
		if (m_cardData != null)
			haveHeroPieceCount = m_cardData.piece_cnt;

		int activateHeroCost = TableUtil.GetActivateHeroCost();
		// This repeats the cost check from ShowActivateHeroButton, because the disabled-looking
		// button can still be clicked.
		if (haveHeroPieceCount < activateHeroCost)
		{
			string if_desc = Util.Format(TableUtil.GetString(eStringID.NOT_ENOUGH_PIECES), haveHeroPieceCount, activateHeroCost);
			UIManager.Instance.LogSystemMsg(if_desc);
			return;
		}

		// The popup hides before the request, so HideUI reports the current m_result to any result
		// handler before the server answers.
		HideUISelf();

		Net.Instance.ReqTierUp(m_cardData, (__success, __card_data) =>
		{
			if (__success)
			{
				UIPopUp_NewHero.ShowUIHelper(__card_data.uid, (UIPopUp_NewHero.eResult __ret) =>
				{
					// Reopens this popup through the three-argument overload, so exp is -1, and
					// with no navi or result callback.
					if (__ret == UIPopUp_NewHero.eResult.ShowMoreInfo)
						ShowUIHelper(eOpenType.UIPopUp_NewHero, __card_data.tid, __card_data);
				});
			}
		});
	}

	#endregion
	//===========================================================================================

	public void SelectHeroSlot(Net.ItemData _item)
	{
		// Forwards to the hero panel, which owns the slot UI.
		m_heroInfo.SelectHeroSlot(_item);
	}
	#region Enum
	//===========================================================================================
	public enum eOpenType
	{
		None,
		HeroTrain,
		HeroCollection,
		DeckPanel,
		Inventory,
		UIPopUp_NewHero,
	}

	public enum eResult
	{
		None,
		TrainAll,
	}

	#endregion
	//===========================================================================================

	#region ETC Class
	//===========================================================================================
	public class NaviCallback
	{
		public Action<UIPopUp_CardInfo> onClickLeft = null;
		public Action<UIPopUp_CardInfo> onClickRight = null;
	}
	#endregion
	//===========================================================================================
}
