/*
 * Shows a popup for one skill slot of a hero card, in the lobby or in battle, and in the lobby
 * lets the user swap or upgrade that skill. The card can be one the user holds (card data present)
 * or one known only by its table id. ShowUIHelper drops slots that are not skill slots and closes
 * item info popups, then the UI manager passes five positional parameters to ShowUI. ShowUI runs
 * InitOnce, stores the parameters and calls UpdateUI; ManagedRefresh calls UpdateUI too, after
 * reloading the card by uid. UpdateUI reads the card, grade and skill table rows, fills every
 * text, then switches on only the layout objects that the scene, ownership and cost checks allow.
 * The click handlers read the slot data left by the last UpdateUI, and each returns early while
 * the input delay is active.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using TBL;
using TBL.DataTable;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Action = System.Action;

/// <summary>
/// 스킬 정보
/// </summary>
public class UIPopUp_SkillInfo : UIPopupBase
{
	/// <summary>
	/// Set from the third ShowUI parameter; UpdateUI uses it to pick the skill slot out of the
	/// built slot data.
	/// </summary>
	[SerializeField] private eHeroSlotIndex m_slotIndex = eHeroSlotIndex.None;			// 마인드 슬롯 정보
	/// <summary>
	/// Replaced on every UpdateUI; the handlers read its Tid, Level and SlotIndex, so they act on
	/// the state of the last refresh.
	/// </summary>
	[SerializeField] private SkillSlotData m_slotDataSkill = new SkillSlotData();

	/// <summary>
	/// When m_cardData is null, this id alone is used to build the slot data; it is also passed to
	/// the ownership and upgrade checks.
	/// </summary>
	[SerializeField] private int m_cardTid;		// 장스킬 업그레이드 시 _card_tid 가 필요하다.
	
	/// <summary>
	/// Null for a card the user does not hold; handlers then return early or use uid 0.
	/// </summary>
	[SerializeField] private Net.CardData m_cardData;
	/// <summary>
	/// Table rows cached by UpdateUI for the card, its current grade and the shown skill.
	/// </summary>
	TBL.DataTable.Card m_tblCard;
	TBL.DataTable.HeroGrade m_tblCardGrade;
	TBL.DataTable.SkillAndItem m_tblSlotData;

	/// <summary>
	/// Invoked from HideUI, so it runs however the popup is closed.
	/// </summary>
	private Action m_OnClose;
	/// <summary>
	/// Invoked with the slot index 1.1 seconds after an upgrade reply arrives.
	/// </summary>
	private Action<eHeroSlotIndex> m_OnSuccessUpgrade;

	/// <summary>
	/// ShowUI calls InitOnce on every show, so this flag keeps listeners and added components from
	/// being created twice.
	/// </summary>
	private bool m_inited;

	/// <summary>
	/// Keys into m_Layout; UpdateUI hides every entry first and then turns on only those that
	/// apply.
	/// </summary>
	public enum eLayout
	{
		UpgradeToNextLevel_Info = 0,	// 강화정보	(ok)
		UpgradeToNextLevel_Root,		// 강화하기	(ok)
		SkillChange_Enable,				// 스킬교체 버튼
		SkillChange_Disable,			// 스킬교체 배경
		UpgradeReady,					// 강화 가능 (ok)
		Go2Shop,						// 재화 상점 이동 (ok)
		InfoGrid_Bot,					// 아래정보	(ok)
	}

	Text m_Title_Name;
	Text m_Title_Lv;
	Text m_Title_Category;
	Text m_ChangeSkillCount;
	Image m_ColorBG;
	UISkillIcon m_Skill_Icon;
	
	Text m_Upgrade_Title_1;
	Text m_Upgrade_After_num;
	Text m_Upgrade_AfterLV_num;
	Text m_Upgrade_Before_num;
	Text m_Upgrade_BeforeLV_num;

	Text m_Upgrade_Title_2;
	Text m_Upgrade_EssenceCount;
	Text m_Upgrade_GoldCount;
	Text m_Upgrade_PieceCount;
	UIUpgradeTipButton m_Skill_UpgradeTipButton;
	

	Dictionary<eLayout, GameObject> m_Layout = new Dictionary<eLayout, GameObject>();

	// Description Data
	struct Description
	{
		/// <summary>
		/// A struct held in a field, so InitOnce and UpdateUI assign its members in place through
		/// m_skillDesc.
		/// </summary>
		public Text ActiveType_Detail;
		public Text AddCost_Detail;
		public Text Target_Detail;
		public Text ActiveTime_Detail;
		public Text Detail_Detail;
	}
	Description m_skillDesc = new Description();

	public override void InitOnce()
	{
		bool b = true;
		
		if (m_inited)
		{
			return;
		}

		// Dictionary.Add throws on a key that is already present, so the map is emptied before the
		// Add calls below.
		m_Layout.Clear();
		
		SoulzUnityExtention
			.FindChild<UISoulzButton>(transform, "Close_button/btn_Area")
			.onClick.AddListener(OnClick_Close);

		// Only one of these blockers is shown, matching the active scene; in any other scene both
		// are hidden.
		transform.Find("Bolock").gameObject.SetActive(SoulzMain.IsActiveScene(SceneName.lobby) == b);
		transform.Find("BolockBattle").gameObject.SetActive(SoulzMain.IsActiveScene(SceneName.battleNet) == b);

		m_Title_Name = SoulzUnityExtention.FindChild<Text>(transform, "SkillTiltle_text");
		m_Title_Lv = SoulzUnityExtention.FindChild<Text>(transform, "SkillLv_text");
		
		// Skill_Change		 
		m_Layout.Add(eLayout.SkillChange_Enable		, transform.Find("InfoGrid/Top/Description_text/Slot_Change").gameObject);
		// Exactly one of the two SkillChange entries is turned on by UpdateUI, and only in the
		// lobby.
		m_Layout.Add(eLayout.SkillChange_Disable	, transform.Find("InfoGrid/Top/Description_text/Slot_Change_Unable").gameObject);

		SoulzUnityExtention
			.FindChild<UISoulzButton>(transform, "InfoGrid/Top/Description_text/Slot_Change/btn_area")
			.onClick.AddListener(OnClick_Skill_Change);
		
		// Skill_Upgrade		 
		m_Layout.Add(eLayout.InfoGrid_Bot			, transform.Find("InfoGrid/Bot").gameObject);
		m_Layout.Add(eLayout.UpgradeToNextLevel_Info, transform.Find("InfoGrid/Bot/UpgradeInfo").gameObject);
		m_Layout.Add(eLayout.UpgradeToNextLevel_Root, transform.Find("InfoGrid/Bot/Slot_Upgrade").gameObject);
		// UpgradeReady and Go2Shop are children of Slot_Upgrade, so they are visible only while
		// UpgradeToNextLevel_Root is also active.
		m_Layout.Add(eLayout.UpgradeReady			, transform.Find("InfoGrid/Bot/Slot_Upgrade/UpgradeReady").gameObject);
		m_Layout.Add(eLayout.Go2Shop				, transform.Find("InfoGrid/Bot/Slot_Upgrade/Go2Shop").gameObject);

		m_Upgrade_Title_1 = SoulzUnityExtention.FindChild<Text>(transform, "InfoGrid/Bot/UpgradeInfo/Title_text");
		m_Upgrade_After_num = SoulzUnityExtention.FindChild<Text>(transform, "InfoGrid/Bot/UpgradeInfo/After_num");
		m_Upgrade_AfterLV_num = SoulzUnityExtention.FindChild<Text>(transform, "InfoGrid/Bot/UpgradeInfo/AfterLV_num");
		m_Upgrade_Before_num = SoulzUnityExtention.FindChild<Text>(transform, "InfoGrid/Bot/UpgradeInfo/Before_num");
		m_Upgrade_BeforeLV_num = SoulzUnityExtention.FindChild<Text>(transform, "InfoGrid/Bot/UpgradeInfo/BeforeLV_num");

		m_Upgrade_EssenceCount = SoulzUnityExtention.FindChild<Text>(
			transform, "InfoGrid/Bot/Slot_Upgrade/EssenceCount/Count_num");

		m_Upgrade_GoldCount = SoulzUnityExtention.FindChild<Text>(
			transform, "InfoGrid/Bot/Slot_Upgrade/UpgradeReady/GoldCount/Count_num");

		m_Upgrade_PieceCount = SoulzUnityExtention.FindChild<Text>(
			transform, "InfoGrid/Bot/Slot_Upgrade/PieceCount/Count_nym");

		m_Upgrade_Title_2 = SoulzUnityExtention.FindChild<Text>(
			transform, "InfoGrid/Bot/Slot_Upgrade/Title_text");

		SoulzUnityExtention
			.FindChild<UISoulzButton>(transform, "InfoGrid/Bot/Slot_Upgrade/UpgradeReady/btn_area")
			.onClick.AddListener(OnClick_UpgradeToNextLevel);		

		// Skill Upgrade Tip Button. Craft or Magicshop
		m_Skill_UpgradeTipButton = transform
			.Find("InfoGrid/Bot/Slot_Upgrade/Go2Shop")
			.gameObject.AddComponent<UIUpgradeTipButton>();
		// The tip button sits on the Go2Shop object; its click goes to OnClick_UpgradeTip_Skill.
		m_Skill_UpgradeTipButton.InitOnce(OnClick_UpgradeTip_Skill);

		m_Title_Category = SoulzUnityExtention.FindChild<Text>(transform, "SkillCategory_text");
		// Cleared here so nothing shows before UpdateUI sets it.
		m_Title_Category.text = string.Empty;

		m_ChangeSkillCount = SoulzUnityExtention.FindChild<Text>(transform, "InfoGrid/Top/Description_text/Slot_Change/ChangeSkill_text");
		m_ChangeSkillCount.text = string.Empty;

		m_ColorBG = SoulzUnityExtention.FindChild<Image>(transform, "BG/ColorBG");

		m_Skill_Icon = transform.Find("IconRoot").gameObject.AddComponent<UISkillIcon>();
		m_Skill_Icon.InitOnce();

		// Description
		m_skillDesc.ActiveType_Detail = SoulzUnityExtention.FindChild<Text>(transform, "InfoGrid/Top/Description_text/ActiveType/Detail_text");
		m_skillDesc.AddCost_Detail = SoulzUnityExtention.FindChild<Text>(transform, "InfoGrid/Top/Description_text/AddCost/Detail_text");
		m_skillDesc.Target_Detail = SoulzUnityExtention.FindChild<Text>(transform, "InfoGrid/Top/Description_text/Target/Detail_text");
		m_skillDesc.ActiveTime_Detail = SoulzUnityExtention.FindChild<Text>(transform, "InfoGrid/Top/Description_text/ActiveTime/Detail_text");
		m_skillDesc.Detail_Detail = SoulzUnityExtention.FindChild<Text>(transform, "InfoGrid/Top/Description_text/Detail/Detail_text");

		// Both of the first two title bar callbacks close the popup.
		CreateTitleTop().InitOnce(
			OnClick_Close,
			OnClick_Close,
			PopUp_SoulCashPanel,
			PopUp_HelpPanel,
			null);

		bool is_root_assigned_all = GameUtil.CheckAssignAll(m_Layout);

		m_inited = true;
	}

	/// <summary>
	/// Returns silently for a slot that is not a skill slot, so nothing opens.
	/// </summary>
	public static void ShowUIHelper(Net.CardData _cardData, int _card_tid, eHeroSlotIndex _slot_index
		, Action _OnClose, Action<eHeroSlotIndex> _OnSuccessUpgrade)
	{
		if (HeroSlotWrapperData.IsSkillSlot(_slot_index) == false)
		{
			return;
		}

		// 이 정보창 보다 더 상위에 있는 정보창들은 다 닫아야 한다.
		UIManager.Instance.RemoveAndHide_InActiveList<UIPopUp_ItemInfo>();

		// The argument order here must match the casts in ShowUI.
		UIManager.Instance.ShowUI_N<UIPopUp_SkillInfo>(_cardData, _card_tid, _slot_index, _OnClose, _OnSuccessUpgrade);
	}
		
	public override void ShowUI(params object[] _params)
	{
		base.ShowUI(_params);

		InitOnce();

		// Moved last among its siblings so it draws above the other popups under the same parent.
		transform.SetAsLastSibling();

		int cnt = 0;
		// Reads the parameters by position; a value of the wrong type makes the cast throw. The
		// two callbacks may be null, since both are null-checked where they are used.
		m_cardData = (Net.CardData)_params[cnt++];
		m_cardTid = (int)_params[cnt++];
		m_slotIndex = (eHeroSlotIndex)_params[cnt++];
		m_OnClose = (Action)_params[cnt++];
		m_OnSuccessUpgrade = (Action<eHeroSlotIndex>)_params[cnt++];

		if (SoulzMain.IsActiveScene(SceneName.battleNet))
		{
			m_TitleTopPanel.SetData(eTitleMenuID.PopUp_Skill_Item_Info_ForBattle);
		}
		else
		{
			m_TitleTopPanel.SetData(eTitleMenuID.PopUp_Skill_Item_Info);
		}
		
		UpdateUI();
	}

	/// <summary>
	/// Reloads the card by uid so that changed levels show. An unowned card stays null and is
	/// rebuilt from its table id.
	/// </summary>
	public override void ManagedRefresh()
	{
		if (m_cardData != null)
		{
			m_cardData = SoulzData.FindCard(m_cardData.uid);
		}

		UpdateUI();
	}


	private void UpdateUI()
	{
		TitleTopRefresh();

		// 현재 등급 (진화되기 전이어도 정보창 내부에서는 이 기능을 통해 알아오도록 하자.
		int _cardGrade = GameUtil.GetCardTierOrDefaultTier(m_cardData);

        HeroSlotWrapperData slot_group_data = null;
        if (m_cardData != null)
        {
            // 보유한 카드
            slot_group_data = HeroSlotWrapperData.Create(m_cardData);    // 이 슬롯 정보에 액티브 스킬을 만들어본다.
        }
        else
        {
            // 돈으로 구매 가능한 카드
            slot_group_data = HeroSlotWrapperData.CreateFromNotAcvtivateHero(m_cardTid);    // 이 슬롯 정보에 액티브 스킬을 만들어본다.
        }

        m_slotDataSkill = slot_group_data.GetSkillSlotData(m_slotIndex);
		if (m_slotDataSkill == null)
		{
		}

		m_tblCard = TBL.Container<CardManager, Card, int>.GetData(m_cardTid);
		if (m_tblCard == null)
		{
		}

		m_tblCardGrade = TBL.Container<HeroGradeManager, HeroGrade, int>.GetData(_cardGrade);
		if (m_tblCardGrade == null)
		{
		}

		// 스킬 슬룻
		m_tblSlotData = TBL.Container<SkillAndItemManager, SkillAndItem, int>.GetData(m_slotDataSkill.Tid);
		// Returns before any layout is touched, so objects left on by the previous refresh stay as
		// they were.
		if (m_tblSlotData == null)
		{
			return;
		}

		
		// 전부 끄고 시작
		m_Layout.Values.ToList().ForEach(it =>
		{
			if (it != null)
			{
				it.SetActive(false);
			}
		});

		// curLevel is clamped to at least 1 but upLevel is not. For example, Level 0 gives
		// curLevel 1 and upLevel 1, while Level 3 gives 3 and 4.
		int curLevel = Mathf.Max(1, m_slotDataSkill.Level);
		int upLevel = m_slotDataSkill.Level + 1;

		string _ = "%";
		// The same level-to-value lookup gives the before and after numbers shown in the upgrade
		// info.
		int curGrade = m_tblSlotData.LevelToGradeValue(curLevel);
		int upGrade = m_tblSlotData.LevelToGradeValue(upLevel);

		// 스킬 타이틀-----------------------'
		// 이름		 
		m_Title_Name.text = TableLocalize.Text_Name(m_tblSlotData);

		// 레벨(현재)
		m_Title_Lv.text = Util.Format(TableUtil.GetString(eStringID.Level_Arg0), curLevel);

		// 강화
		m_Upgrade_Title_1.text = TableLocalize.Text_AbillitySub(m_tblSlotData);

		m_Upgrade_BeforeLV_num.text = Util.Format(TableUtil.GetString(eStringID.Level_Arg0)	// 0레벨
			, curLevel);

		// With a positive PercentText a value such as 15 shows as "15%", otherwise as "15".
		if (m_tblSlotData.PercentText > 0)
		{
			m_Upgrade_Before_num.text = Util.Format("{0}{1}"	// 0레벨
			, curGrade, _);
		}
		else
		{
			m_Upgrade_Before_num.text = curGrade.ToString();
		}

		m_Upgrade_AfterLV_num.text = Util.Format(TableUtil.GetString(eStringID.Level_Arg0)	// 0레벨
			, upLevel);

		if (m_tblSlotData.PercentText > 0)
		{
			m_Upgrade_After_num.text = Util.Format("{0}{1}"	// 0레벨
				, upGrade, _);
		}
		else
		{
			m_Upgrade_After_num.text = upGrade.ToString();
		}

		m_Upgrade_Title_2.text = Util.Format(TableUtil.GetString(1000015024), upLevel);

		// 하단 강화 정보
		int itemCount = SoulzData.GetItemCount(m_slotDataSkill.Tid);
		int itemCount_essen = SoulzData.GetItemCount(4005);

		// All three costs depend only on curLevel, so Level 0 and Level 1 show the same costs.
		int needGoldNum = GameUtil.NeedUpgradeGold_SkillAndItem(curLevel);
		int needPiece = GameUtil.NeedUpgradePieces_SkillAndItem(curLevel);
		int needEssen = GameUtil.NeedUpgradeEssence_SkillAndItem(curLevel);

		string format = TableUtil.GetString(eStringID.CURRENCY_FORMAT);
		m_Upgrade_PieceCount.text = Util.Format(format, itemCount, needPiece);
		m_Upgrade_EssenceCount.text = Util.Format(format, itemCount_essen, needEssen);
		m_Upgrade_GoldCount.text = needGoldNum.ToString();


		// 배경
		m_Title_Category.text = TableUtil.GetSkillCategoryText((eSkillClass)m_tblSlotData.SkillClass1);

		// Stays 0 for an unowned card, outside the lobby, or at skill level 0.
		int changeSkillCount = 0;
		
		if ((m_cardData != null) && SoulzMain.IsActiveScene(SceneName.lobby))
		{
			if (m_slotDataSkill.Level > 0)
			{
				changeSkillCount = GameUtil.GetSkillChangeList(
					m_cardData.uid
					, m_slotDataSkill.SlotIndex
					, m_slotDataSkill.Level).Count;
			}
		}

		m_ChangeSkillCount.text = Util.Format(TableUtil.GetString(1000015042), changeSkillCount);

		m_ColorBG.color = GameUtil.GetSkillClassColor(m_tblSlotData);


		// 아이콘
		m_Skill_Icon.SetIcon(m_tblSlotData.ID, curLevel);

		// Guide row keyed by the skill id; its string ids give the type, condition, target and
		// effect texts.
		TBL.SkillGuideTable.SkillGuide guide = TBL.Container<TBL.SkillGuideTable.SkillGuideManager, TBL.SkillGuideTable.SkillGuide, int>.GetData(m_slotDataSkill.Tid);

		m_skillDesc.ActiveType_Detail.text = TableUtil.GetSkillGuideString(guide.TypeStringID);
		m_skillDesc.ActiveTime_Detail.text = TableUtil.GetSkillGuideString(guide.ConditionStringID);
		m_skillDesc.Target_Detail.text = TableUtil.GetSkillGuideString(guide.TargetStringID);
		m_skillDesc.AddCost_Detail.text = m_tblSlotData.AdditionalCost.ToString();
		// The effect string receives the current level's grade value as its {0} argument.
		m_skillDesc.Detail_Detail.text = string.Format(TableUtil.GetSkillGuideString(guide.EffectStringID),
			m_tblSlotData.LevelToGradeValue(curLevel));

		// 0 stands for "no held card" in the ownership checks below.
		ulong cardUid = 0;
		if (m_cardData != null)
		{
			cardUid = m_cardData.uid;
		}

		bool isOtherUserCard = SoulzData.IsOtherUserCard(cardUid);
		bool isActivateCard = GameUtil.IsActivateCard(cardUid, m_cardTid);

		// 전사의 권능 스킬은 일정 레벨이 되면 '전설' 이라는 텍스트로 고정으로 표시한다.
		bool isLegendSkill = m_tblSlotData.SkillClass1 == (int)eSkillClass.Legend;

		if (isLegendSkill)
		{
			// Overrides the level text set above with a fixed category label.
			m_Title_Lv.text = TableUtil.GetSkillCategoryTextShot(eSkillClass.Legend);
		}

		// All five conditions must hold. Level 0 fails the first, and a curLevel that has reached
		// CurrentMaxTier fails the last, so the bottom grid stays hidden.
		bool is_upgrade_enable = ((m_slotDataSkill.Level >= 1	// 강화 중
			&& (isOtherUserCard == false)	// 다른 사람 카드는 강화하지 못한다.
			&& (isActivateCard != false)	// 미보유한 영웅은 강화하지 못한다. 나한테 없으니까.
			&& (!isLegendSkill)		// 전설 스킬은 강화할 수 없다.
			&& (curLevel < TableUtil.InitData.CurrentMaxTier)));	// 이 레벨 미만은 강화할 수 없다.

		// Outside the lobby neither the change nor the upgrade section is turned on, so only the
		// top information shows.
		if (SoulzMain.IsActiveScene(SceneName.lobby))
		{
			// 스킬 교체
			bool is_change_enable = (GameUtil.IsActivateCard(cardUid, m_cardTid) && (m_tblCardGrade.ChangeSkill >= 1));
			if (is_change_enable)
			{
				m_Layout[eLayout.SkillChange_Enable].SetActive(true);
			}
			else
			{
				m_Layout[eLayout.SkillChange_Disable].SetActive(true);
			}

			// 스킬 강화
			if (is_upgrade_enable)
			{
				m_Layout[eLayout.InfoGrid_Bot].SetActive(true);

				eCanUpgradeResult_DefaultItem _dropResult;
				// Only _dropResult decides which section shows. Card tier and piece shortages lead
				// to the Train tip, an essence shortage to the Craft tip. A gold shortage still
				// shows UpgradeReady, so the upgrade button can open the gold shop. When no case
				// matches and the cost is not enough, neither child shows.
				bool is_cost_enough = GameUtil.CanUpgradeSlot(
					cardUid, m_cardTid, _cardGrade, m_slotDataSkill, 
					false,	// 업그레이드 하기 전에 강화비용을 체크하는 것
					out _dropResult);

				m_Layout[eLayout.UpgradeToNextLevel_Info].SetActive(true);
				m_Layout[eLayout.UpgradeToNextLevel_Root].SetActive(true);

				if (_dropResult == eCanUpgradeResult_DefaultItem.NotEnoughCardTier)
				{
					m_Layout[eLayout.Go2Shop].SetActive(true);
					m_Skill_UpgradeTipButton.SetData(UIUpgradeTipButton.eLayout.Train);
				}
				else if (_dropResult == eCanUpgradeResult_DefaultItem.NotEnoughEssen)
				{
					m_Layout[eLayout.Go2Shop].SetActive(true);
					m_Skill_UpgradeTipButton.SetData(UIUpgradeTipButton.eLayout.Craft);
				}
				else if (_dropResult == eCanUpgradeResult_DefaultItem.NotEnoughItemPieces)
				{
					m_Layout[eLayout.Go2Shop].SetActive(true);
					m_Skill_UpgradeTipButton.SetData(UIUpgradeTipButton.eLayout.Train);
				}
				else if (_dropResult == eCanUpgradeResult_DefaultItem.NotEnoughGold)
				{
					m_Layout[eLayout.UpgradeReady].SetActive(true);
				}
				else if (is_cost_enough)
				{
					m_Layout[eLayout.UpgradeReady].SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Every hide, from a button, the escape key or the UI manager, invokes m_OnClose once.
	/// </summary>
	public override void HideUI()
	{
		base.HideUI();

		if (m_OnClose != null)
		{
			m_OnClose();
		}
	}

	void OnClick_Close()
	{
		if (InputDelayManager.Instance.HasDelay() == true)
		{
			return;
		}

		HideUISelf();
	}

	public override void OnEscapeKeyPress()
	{
		if (InputDelayManager.Instance.HasDelay() == true)
		{
			return;
		}

		HideUISelf();
	}

	/// <summary>
	/// Opens the skill changer only for a held card in the lobby with at least one candidate skill;
	/// the same candidate list feeds the count shown in UpdateUI.
	/// </summary>
	void OnClick_Skill_Change()
	{
		if (InputDelayManager.Instance.HasDelay() == true)
		{
			return;
		}

		if (m_cardData == null)
		{
			return;
		}

		// 현재화면을 체크한다. 보상보기 등에도 이게 뜰 수 있다.
		if (SoulzMain.IsActiveScene(SceneName.lobby) == false)
		{
			return;
		}

		ulong cardUid = 0;
		if (m_cardData != null)
		{
			cardUid = m_cardData.uid;
		}

		bool isActivateCard = GameUtil.IsActivateCard(cardUid, m_cardTid);
		if (isActivateCard == false)
		{
			UIManager.Instance.LogSystemMsg(eStringID.NOT_ACTIVATED_CARD);
			return;
		}

		// 착용할 수 있는 스킬이 없을 경우 선택창은 보여주지 않도록 합니다. 
		var replaceSkills = GameUtil.GetSkillChangeList(
			m_cardData.uid
			, m_slotDataSkill.SlotIndex
			, m_slotDataSkill.Level);

		// With no candidates a system message is shown instead of the changer.
		if (replaceSkills.Count <= 0)
		{
			string msg = TableUtil.GetString(eStringID.THERE_IS_NO_CHANGABLE_SKILL);
			UIManager.Instance.LogSystemMsg(msg);

			return;
		}

		UIPopUp_SkillChanger
			.ShowUIHelper(
			m_cardData.tier,
			m_slotDataSkill.Tid,
			m_slotDataSkill.Level,
			replaceSkills,
			(__selected_change_skill_tid, _use_medal) =>
			{
				// 스킬 교체 획득 팝업 처리
				if (DefineValue.IsSkillTid(__selected_change_skill_tid))
				{
					// The request is sent only when the selected value passes the skill id check.
					Net.Instance.ReqChangeSkill(m_cardData.uid, m_slotDataSkill.SlotIndex, __selected_change_skill_tid, _use_medal);
				}
			});
	}

	// 강화
	void OnClick_UpgradeToNextLevel()
	{
		if (InputDelayManager.Instance.HasDelay() == true)
		{
			return;
		}

		if (m_cardData == null)
		{
			return;
		}

		ulong cardUid = 0;
		if (m_cardData != null)
		{
			cardUid = m_cardData.uid;
		}

		int _cardGrade = GameUtil.GetCardTierOrDefaultTier(m_cardData);


		eCanUpgradeResult_DefaultItem _nCanUpgrade;
		bool is_cost_enough = GameUtil.CanUpgradeSlot(
			cardUid, m_cardTid, _cardGrade, m_slotDataSkill, 
			true,	// 업그레이드 할 때 체크할것이니까. 강화 비용을 체크하지 않도록 알려준다.
			out _nCanUpgrade);

		if (_nCanUpgrade == eCanUpgradeResult_DefaultItem.NotEnoughGold)
		{
			GameUtil.ShowGotoCashShopPopup(PriceType.Gold, PopUp_SoulCashPanel);
			return;
		}

		if (is_cost_enough)
		{
			// Blocks every handler in this popup until the reply handler resets the delay.
			InputDelayManager.Instance.SetDelay(10f);

			Net.Instance.ReqUpgradeSkillWrapper(cardUid, m_slotDataSkill.SlotIndex, OnReply_ReqUpgradeSkill);
		}
	}

	/// <summary>
	/// Replaces the 10 second delay with a shorter one and fires the effect. After 1.1 seconds it
	/// notifies the caller, shows the before/after popup, then clears the delay.
	/// </summary>
	void OnReply_ReqUpgradeSkill(Net.upgradeSkillAck _ack, int _slotIndex, int _prevSkillTid, int _prevSkillLevel)
	{
		// 일단 지연시키기~
		InputDelayManager.Instance.SetDelay(6.1f);

		// 애니메이션
		SingletonDestroy<EffectInstance>.Instance.FireLocal(936, UIManager.Instance.transform, Vector3.zero);

		// 스킬강화 완료 처리
		SoulzMain.Instance.WaitCoroutine(1.1f, () => 
		{
			// 부모에게 알림
			if (m_OnSuccessUpgrade != null)
			{
				m_OnSuccessUpgrade(m_slotDataSkill.SlotIndex);
			}

			int nextSkillTid = 0;
			int nextSkillLevel = 0;

			// Slot indices 1 to 3 select the matching skill fields of the changed card. Any other
			// index leaves tid and level at 0 for the change popup.
			if (_slotIndex == 1)
			{
				nextSkillTid = (int)_ack.changed_card.skill1_tid;
				nextSkillLevel = (int)_ack.changed_card.skill1_level;
			}
			else if (_slotIndex == 2)
			{
				nextSkillTid = (int)_ack.changed_card.skill2_tid;
				nextSkillLevel = (int)_ack.changed_card.skill2_level;
			}
			else if (_slotIndex == 3)
			{
				nextSkillTid = (int)_ack.changed_card.skill3_tid;
				nextSkillLevel = (int)_ack.changed_card.skill3_level;
			}

			UIPopUpSkillItem_Changes.ShowUIHelper(_prevSkillTid, _prevSkillLevel, nextSkillTid, nextSkillLevel);
			InputDelayManager.Instance.ClearDelay();
		});		
	}

	/// <summary>
	/// A gold shortage opens the gold shop; any other shortage is passed to the upgrade tip
	/// process. When the cost is enough, nothing happens.
	/// </summary>
	void OnClick_UpgradeTip_Skill()
	{
		if (InputDelayManager.Instance.HasDelay() == true)
		{
			return;
		}

		ulong cardUid = 0;
		if (m_cardData != null)
		{
			cardUid = m_cardData.uid;
		}

		int _cardGrade = GameUtil.GetCardTierOrDefaultTier(m_cardData);

		eCanUpgradeResult_DefaultItem _nCanUpgrade;
		bool is_cost_enough = GameUtil.CanUpgradeSlot(
			cardUid, m_cardTid, _cardGrade, m_slotDataSkill,
			true,   // true = 사용자에 의해 클릭이 된 상황. 업그레이드 하기 전에 강화비용을 체크해야 하는 상태
			out _nCanUpgrade);

		if (_nCanUpgrade == eCanUpgradeResult_DefaultItem.NotEnoughGold)
		{
			GameUtil.ShowGotoCashShopPopup(PriceType.Gold, PopUp_SoulCashPanel);
			return;
		}

		if (is_cost_enough == false)
		{
			GameUtil.UpgradeTipProcess(m_slotDataSkill.SlotIndex, m_slotDataSkill.Tid, _nCanUpgrade);
		}
	}

	void OnClick_ItemStock_Able()
	{
		if (InputDelayManager.Instance.HasDelay() == true)
		{
			return;
		}

		// Asks a yes/no question. Only Yes, with a lobby controller present, jumps to the skill
		// shop tab.
		string msg = TableUtil.GetString(1200001575);

		UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.YesNo, msg, delegate (ePopUpAskResult __ask_result)
		{
            if ((__ask_result == ePopUpAskResult.Yes) && (LobbyController.Instance != null))
            {
                LobbyController.Instance.shortcutProcesserMarket.Play(LobbyShortcutProcesserMarket.eTab.SkillShop);
            }
		});
	}
}
