/*
 * Shows a popup for one item slot of a hero card, where the player can raise the item's level or
 * activate its soul item. ShowUI takes five positional arguments: card data, card tid, slot index,
 * close callback and success callback. It runs InitOnce, which caches child widgets and layout
 * groups on the first call only. It then calls UpdateUI, which rebuilds texts, icons and the
 * visible layout groups from the data tables and the player's counts. Each button handler checks
 * the input delay, checks again through GameUtil and sends a network request; replies invoke the
 * success callback so the caller can refresh, and ManagedRefresh reloads the card by uid before
 * redrawing.
 */
using System;
using D = NLib.Log;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Edelweiss.Coroutine;
using static Net;
using TBL;
using TBL.DataTable;
using Action = System.Action;



public class UIPopUp_ItemInfo : UIPopupBase
{
	/// <summary>
	/// Keys into m_Layout; each value is a child GameObject found in InitOnce, and UpdateUI hides
	/// them all before turning on the groups that apply.
	/// </summary>
	public enum eLayout
	{
		NomalItem_Info,
		NomalItem_Root,
		NomalItem_UpgradeReady,
		NomalItem_Go2Shop,

		SoulItem_Info,
		SoulItem_Root,
		SoulItem_UpgradeReady,
		SoulItem_Go2Shop,

		SoulItem_text_Top,
		SoulItem_TrainRequire,

		InfoGrid_Bot,

	}

	/// <summary>
	/// Used for table lookups even when m_cardData is null, so the popup can describe a hero the
	/// player has not activated.
	/// </summary>
	[SerializeField] int m_cardTid;
	/// <summary>
	/// May be null; UpdateUI then builds the slot data from m_cardTid alone, and the upgrade
	/// handlers return early.
	/// </summary>
	[SerializeField] CardData m_cardData;

	Card m_tblCard;
	HeroGrade m_tblCardGrade;
	SkillAndItem m_tblSlotData;

	Action m_OnClose;
	/// <summary>
	/// Receives the slot index of the upgraded slot; invoked after both the level upgrade and the
	/// soul item activation replies.
	/// </summary>
	Action<eHeroSlotIndex> m_OnSuccessUpgrade;

	Text m_Title_Name;
	Text m_Title_Lv;
	Text m_DefaultItem_Description;
	UIItemIcon m_Image_Small;
	Image m_Image_Full;

	Text m_DefaultUpgrade_Title_1;
	Text m_DefaultUpgrade_After_num;
	Text m_DefaultUpgrade_AfterLV_num;
	Text m_DefaultUpgrade_Before_num;
	Text m_DefaultUpgrade_BeforeLV_num;
	
	Text m_DefaultUpgrade_Title_2;
	Text m_DefaultUpgrade_PieceCount;
	Text m_DefaultUpgrade_EssenceCount;
	Text m_DefaultUpgrade_GoldCount;
	UIUpgradeTipButton m_DefaultItem_UpgradeTipButton;

	Text	m_SoulItem_DescText_Top;
    Text	m_SoulItem_DescText_Bot;
	Text	m_SoulItem_PieceCount;
	Text	m_SoulItem_EssenceCount;
	Text	m_SoulItem_HeroSoulCount;
	Text	m_SoulItem_GoldCount;
	Text	m_SoulItem_TrainRequiredCount;
	UIUpgradeTipButton m_SoulItem_UpgradeTipButton;

	/// <summary>
	/// Kept as a field because ShowUI_PostProcess hands it to the tutorial manager as well as
	/// wiring its click.
	/// </summary>
	UISoulzButton	m_upgradeToNextLevelBtnArea;

	[SerializeField] eHeroSlotIndex m_slotIndex = eHeroSlotIndex.None;
	/// <summary>
	/// Replaced on every UpdateUI; the click handlers read Level, Tid and SlotIndex from whatever
	/// the last draw stored.
	/// </summary>
	[SerializeField] ItemSlotData m_slotDataItem = new ItemSlotData();

	/// <summary>
	/// Filled once by InitOnce; Dictionary.Add throws on a duplicate key, so a second fill without
	/// the guard would fail.
	/// </summary>
	Dictionary<eLayout, GameObject>	m_Layout = new Dictionary<eLayout, GameObject>();

	bool m_inited = false;

	/// <summary>
	/// ShowUI calls this on every show, so the m_inited guard keeps listeners from being added
	/// twice and components from being attached again.
	/// </summary>
	public override void InitOnce()
	{
		if (m_inited)
		{
			return;
		}

		m_Layout.Clear();

		transform.FindChild<UISoulzButton>("Close_button/btn_Area").onClick.AddListener(OnClick_Close);
		// Only one of the two blockers is on, chosen by the active scene; in any other scene both
		// stay off.
		transform.Find("Bolock").gameObject.SetActive(SoulzMain.IsActiveScene(SceneName.lobby) == true);
		transform.Find("BolockBattle").gameObject.SetActive(SoulzMain.IsActiveScene(SceneName.battleNet) == true);

		m_Title_Name = transform.FindChild<Text>("SkillTiltle_text");
		m_Title_Lv = transform.FindChild<Text>("SkillLv_text");
		
		m_DefaultItem_Description = transform.FindChild<Text>("InfoGrid/Top/Description_text/Description_text");
		// UIItemIcon is attached at runtime rather than found, so it must get InitOnce before
		// UpdateUI sets an icon on it.
		m_Image_Small = transform.Find("IconRoot").gameObject.AddComponent<UIItemIcon>();
		m_Image_Small.InitOnce();
		m_Image_Full = transform.FindChild<Image>("InfoGrid/Top/Item_ImageRoot/Image");
		// Cleared here so no sprite set in the editor shows before UpdateUI picks the
		// illustration.
		m_Image_Full.sprite = null;

		// The Bot group is the parent of both the normal and the soul upgrade panels; UpdateUI
		// turns it on only when one of them is shown.
		m_Layout.Add(eLayout.InfoGrid_Bot, transform.Find("InfoGrid/Bot").gameObject);
		m_Layout.Add(eLayout.NomalItem_Info, transform.FindChild<Transform>("InfoGrid/Bot/UpgradeInfo").gameObject);
		m_Layout.Add(eLayout.NomalItem_Root, transform.FindChild<Transform>("InfoGrid/Bot/Slot_Upgrade").gameObject);
		m_Layout.Add(eLayout.NomalItem_UpgradeReady, transform.FindChild<Transform>("InfoGrid/Bot/Slot_Upgrade/UpgradeReady").gameObject);
		m_Layout.Add(eLayout.NomalItem_Go2Shop, transform.FindChild<Transform>("InfoGrid/Bot/Slot_Upgrade/Go2Shop").gameObject);

		m_DefaultUpgrade_Title_1 = transform.FindChild<Text>("InfoGrid/Bot/UpgradeInfo/Title_text");
		m_DefaultUpgrade_After_num = transform.FindChild<Text>("InfoGrid/Bot/UpgradeInfo/After_num");
		m_DefaultUpgrade_AfterLV_num = transform.FindChild<Text>("InfoGrid/Bot/UpgradeInfo/AfterLV_num");
		m_DefaultUpgrade_Before_num = transform.FindChild<Text>("InfoGrid/Bot/UpgradeInfo/Before_num");
		m_DefaultUpgrade_BeforeLV_num = transform.FindChild<Text>("InfoGrid/Bot/UpgradeInfo/BeforeLV_num");

		m_DefaultUpgrade_EssenceCount = transform.FindChild<Text>("InfoGrid/Bot/Slot_Upgrade/EssenceCount/Count_num");
		m_DefaultUpgrade_GoldCount = transform.FindChild<Text>("InfoGrid/Bot/Slot_Upgrade/UpgradeReady/GoldCount/Count_num");
		m_DefaultUpgrade_PieceCount = transform.FindChild<Text>("InfoGrid/Bot/Slot_Upgrade/PieceCount/Count_nym");
		m_DefaultUpgrade_Title_2 = transform.FindChild<Text>("InfoGrid/Bot/Slot_Upgrade/Title_text");

		m_upgradeToNextLevelBtnArea = transform.FindChild<UISoulzButton>("InfoGrid/Bot/Slot_Upgrade/UpgradeReady/btn_area");
		m_upgradeToNextLevelBtnArea.onClick.AddListener(OnClick_UpgradeToNextLevel);

		// The tip button sits on the Go2Shop object itself, so showing that layout also shows the
		// tip, whose kind UpdateUI sets with SetData.
		m_DefaultItem_UpgradeTipButton = m_Layout[eLayout.NomalItem_Go2Shop].gameObject.AddComponent<UIUpgradeTipButton>();
		m_DefaultItem_UpgradeTipButton.InitOnce(OnClick_UpgradeTip_DefaultItem);

		m_Layout.Add(eLayout.SoulItem_Root, transform.Find("InfoGrid/Bot/Soul_Upgrade").gameObject);
		m_Layout.Add(eLayout.SoulItem_Info, transform.Find("InfoGrid/Bot/SoulItem_text").gameObject);
		m_Layout.Add(eLayout.SoulItem_Go2Shop, transform.Find("InfoGrid/Bot/Soul_Upgrade/Go2Shop").gameObject);
		m_Layout.Add(eLayout.SoulItem_UpgradeReady, transform.Find("InfoGrid/Bot/Soul_Upgrade/UpgradeReady").gameObject);
		m_Layout.Add(eLayout.SoulItem_text_Top, transform.Find("InfoGrid/Top/SoulItem_text").gameObject);
		m_Layout.Add(eLayout.SoulItem_TrainRequire, transform.Find("InfoGrid/Bot/Soul_Upgrade/TrainRequered").gameObject);

		m_SoulItem_DescText_Top	= transform.FindChild<Text>("InfoGrid/Top/SoulItem_text/Description_text");
		m_SoulItem_DescText_Bot	= transform.FindChild<Text>("InfoGrid/Bot/SoulItem_text/Description_text");
		m_SoulItem_PieceCount = transform.FindChild<Text>("InfoGrid/Bot/Soul_Upgrade/PieceCount/Count_nym");
		m_SoulItem_EssenceCount = transform.FindChild<Text>("InfoGrid/Bot/Soul_Upgrade/EssenceCount/Count_num");
		m_SoulItem_HeroSoulCount =transform.FindChild<Text>("InfoGrid/Bot/Soul_Upgrade/SoulCount/Count_num");
		m_SoulItem_GoldCount = transform.FindChild<Text>("InfoGrid/Bot/Soul_Upgrade/UpgradeReady/GoldCount/Count_num");
		m_SoulItem_TrainRequiredCount = transform.FindChild<Text>("InfoGrid/Bot/Soul_Upgrade/TrainRequered/Des_text");
		// This button is wired but not stored; its state comes only from the SoulItem_UpgradeReady
		// layout being shown or hidden.
		transform.FindChild<UISoulzButton>("InfoGrid/Bot/Soul_Upgrade/UpgradeReady/btn_area").onClick.AddListener(OnClick_UpgradeToSoulItem);

		m_SoulItem_UpgradeTipButton = m_Layout[eLayout.SoulItem_Go2Shop].AddComponent<UIUpgradeTipButton>();
		m_SoulItem_UpgradeTipButton.InitOnce(OnClick_UpgradeTip_SoulItem);

		// Both the first and second callbacks close this popup.
		CreateTitleTop().InitOnce(OnClick_Close, OnClick_Close, PopUp_SoulCashPanel, PopUp_HelpPanel);

		bool assignError = GameUtil.CheckAssignAll(m_Layout);
		
		m_inited = true;
	}

	// ----------------------------------------------------

	public static void ShowUIHelper(CardData _cardData, int _card_tid, eHeroSlotIndex _slot_index, Action _OnClose, Action<eHeroSlotIndex> _OnSuccess_Upgrade)
	{
		// Slots that are not item slots return without opening anything.
		if( HeroSlotWrapperData.IsItemSlot(_slot_index) == false )
			return;

		UIManager.Instance.RemoveAndHide_InActiveList<UIPopUp_SkillInfo>();
		// Argument order must match the fixed index order that ShowUI uses to unpack _params.
		UIManager.Instance.ShowUI_N<UIPopUp_ItemInfo>(_cardData, _card_tid, _slot_index, _OnClose, _OnSuccess_Upgrade);
	}
	
	/// <summary>
	/// Each of the five params is cast at a fixed index; a missing entry throws
	/// IndexOutOfRangeException and a wrong type throws InvalidCastException.
	/// </summary>
	public override void ShowUI(params object[] _params)
	{
		base.ShowUI(_params);
		InitOnce();

		// Moving to the last sibling draws this popup above the other children of the same parent.
		transform.SetAsLastSibling();

		int iAt = 0;
		m_cardData = (CardData)_params[iAt++];
		m_cardTid = (int)_params[iAt++];
		m_slotIndex = (eHeroSlotIndex)_params[iAt++];
		m_OnClose = (Action)_params[iAt++];
		m_OnSuccessUpgrade = (Action<eHeroSlotIndex>)_params[iAt++];

		// The battle scene gets its own title menu entry; every other scene uses the general one.
		if(SoulzMain.IsActiveScene(SceneName.battleNet) == true)
		{
			m_TitleTopPanel.SetData(eTitleMenuID.PopUp_Skill_Item_Info_ForBattle);
		}
		else
		{
			m_TitleTopPanel.SetData(eTitleMenuID.PopUp_Skill_Item_Info);
		}

		UpdateUI();
	}

	public override void ShowUI_PostProcess()
	{
		base.ShowUI_PostProcess();

		TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIPopUp_ItemInfo_Upgrade, m_upgradeToNextLevelBtnArea);
	}

	/// <summary>
	/// Reloads the card by uid so that counts and levels changed by a server reply show on the next
	/// draw; with no card only the redraw happens.
	/// </summary>
	public override void ManagedRefresh()
	{
		if(m_cardData != null)
		{
			m_cardData = SoulzData.FindCard(m_cardData.uid);
		}
		UpdateUI();
	}

	
	/// <summary>
	/// Reads tables and player counts, writes every text and icon, then picks the visible panels;
	/// it runs on every show and refresh, so each call must fully overwrite the previous state.
	/// </summary>
	public void UpdateUI()
	{
		TitleTopRefresh();
		
		int gradeType = GameUtil.GetCardTierOrDefaultTier(m_cardData);
		HeroSlotWrapperData slotWrapperData = null;

		if (m_cardData != null)
        {
			slotWrapperData = HeroSlotWrapperData.Create(m_cardData);
        }
		else
        {
			slotWrapperData = HeroSlotWrapperData.CreateFromNotAcvtivateHero(m_cardTid);
		}

		// Each lookup below logs an error on null and continues; only m_tblSlotData is checked
		// again before use further down.
		m_slotDataItem = slotWrapperData.ItemSlotData;
		if (m_slotDataItem == null)
		{
			D.Error("UpdateUI_DefaultItemSlot() Error!! slotDataItem is NULL!!");
		}

		m_tblCard = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(m_cardTid);
		if (m_tblCard == null)
		{
			D.Error("UpdateUI_DefaultItemSlot() Error!! m_tblCard is NULL!!");
		}

		m_tblCardGrade = TBL.Container<TBL.DataTable.HeroGradeManager, TBL.DataTable.HeroGrade, int>.GetData(gradeType);
		if (m_tblCardGrade == null)
		{
			D.Error("UpdateUI_DefaultItemSlot() Error!! m_tblCardGrade is NULL!!");
		}

		m_tblSlotData = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(m_slotDataItem.Tid);
		if (m_tblSlotData == null)
		{
			D.Error("UpdateUI_DefaultItemSlot() Error!! m_tblSlotData is NULL!!");
		}

		SkillAndItem tblSoulItemData = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(m_tblCard.SoulItemID);
		if (tblSoulItemData == null)
		{
			D.Error("UpdateUI_DefaultItemSlot() Error!! tblSoulItemData is NULL!!");
		}
		
		// Decides whether the title and icons come from the soul item or from the normal item, and
		// which panel branch runs at the end.
		bool isActivatedSoulItem = SoulzData.IsActivatedSoulItem(m_cardData);

		// All groups are hidden first, so any group a branch below does not turn on stays hidden;
		// ToList copies the values before iterating.
		m_Layout.Values.ToList().ForEach(it=>{if(it != null) it.SetActive(false);});

		if(m_tblSlotData == null)
		{
			D.Error("UpdateUI_NormalItemSlot() Error!! skillData is NULL!!");
		}

		// Level 0 is drawn as level 1 with next level 1; level 3 gives currentLevel 3 and
		// nextLevel 4.
		int currentLevel = Math.Max(1, m_slotDataItem.Level);
		int nextLevel = m_slotDataItem.Level + 1;
		string strPercent = "%";
		// Both values are 0 when the slot table row is missing, so the before and after texts read
		// "0".
		int preValue = m_tblSlotData != null ? DataTableExtention.LevelToGradeValue(m_tblSlotData, currentLevel) : 0;
		int postValue = m_tblSlotData != null ? DataTableExtention.LevelToGradeValue(m_tblSlotData, nextLevel) : 0;

		int itemPieceCnt = SoulzData.GetItemCount(m_slotDataItem.Tid);
		int essenceCnt = SoulzData.GetItemCount(4005);

		m_DefaultUpgrade_Title_1.text = m_tblSlotData != null ? TableLocalize.Text_AbillitySub(m_tblSlotData) : string.Empty;
		m_DefaultUpgrade_BeforeLV_num.text = Util.Format(TableUtil.GetString(eStringID.Level_Arg0), currentLevel);
		// With PercentText above 0, a preValue of 15 is shown as "15%"; otherwise as "15".
		if (m_tblSlotData != null && m_tblSlotData.PercentText > 0)
		{
			m_DefaultUpgrade_Before_num.text = Util.Format("{0}{1}", preValue, strPercent);
		}
		else
		{
			m_DefaultUpgrade_Before_num.text = preValue.ToString();
		}
		m_DefaultUpgrade_AfterLV_num.text = Util.Format(TableUtil.GetString(eStringID.Level_Arg0), nextLevel);
		if (m_tblSlotData != null && m_tblSlotData.PercentText > 0)
		{
			m_DefaultUpgrade_After_num.text = Util.Format("{0}{1}", postValue, strPercent);
		}
		else
		{
			m_DefaultUpgrade_After_num.text = postValue.ToString();
		}

		// The costs below are looked up by currentLevel, so they are the cost of going from
		// currentLevel to nextLevel.
		string szTitle2 = Util.Format(TableUtil.GetString(1000015024), (nextLevel));
		int need_gold = GameUtil.NeedUpgradeGold_SkillAndItem(currentLevel);
		int need_pieces = GameUtil.NeedUpgradePieces_SkillAndItem(currentLevel);
		int need_essence = GameUtil.NeedUpgradeEssence_SkillAndItem(currentLevel);

		m_DefaultUpgrade_Title_2.text = szTitle2;
		m_DefaultUpgrade_GoldCount.text = need_gold.ToString();
		// The same format string shows the owned count first and the needed count second.
		m_DefaultUpgrade_PieceCount.text = Util.Format(TableUtil.GetString(1000015088), itemPieceCnt, need_pieces);
		m_DefaultUpgrade_EssenceCount.text = Util.Format(TableUtil.GetString(1000015088), essenceCnt, need_essence);

		m_DefaultItem_Description.text = string.Empty;
		if(m_tblSlotData != null)
		{	
			m_DefaultItem_Description.text = GameUtil.GetItemAbillityDesc(
				m_tblSlotData.ID, 
				DataTableExtention.LevelToGradeValue(m_tblSlotData, currentLevel));
		}

		// Removes FX objects created by an earlier call; without this, each redraw of an activated
		// soul item would add another FX child.
		UIBase.RemoveChildren(m_Image_Full.transform);

		if (m_tblSlotData == null)
		{
			m_Title_Name.text = string.Empty;
			m_Title_Lv.text = string.Empty;

			m_Image_Small.SetEmptyIcon();
			m_Image_Full.sprite = null;
		}
		else if (isActivatedSoulItem)
		{
			// With the soul item active, the name, icon and illustration come from the card's soul
			// item row, and the level text becomes a fixed string; the icon still gets the slot
			// level.
			m_Title_Name.text = TableLocalize.Text_Name(tblSoulItemData);
			m_Title_Lv.text = TableUtil.GetString(eStringID.SoulItem);

			m_Image_Small.SetIcon(tblSoulItemData.ID, m_slotDataItem.Level, false);
			m_Image_Full.sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_Itemillust, tblSoulItemData.ItemIllust);
			// The FX is parented under the full image so the RemoveChildren call above clears it
			// on the next draw.
			GameObject fxObject = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui_ItemillustFX, tblSoulItemData.SoulFX_item);
			fxObject.transform.SetParent(m_Image_Full.transform, false);
		}
		else
		{
			// Normal item: the title shows the clamped level, so a level 0 slot reads as level 1.
			m_Title_Name.text = TableLocalize.Text_Name(m_tblSlotData);
			m_Title_Lv.text = Util.Format(TableUtil.GetString(eStringID.Level_Arg0), currentLevel);

			m_Image_Small.SetIcon(m_tblSlotData.ID, currentLevel, false);
			m_Image_Full.sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_Itemillust, m_tblSlotData.ItemIllust);
		}

		// ==================================================

		int soulzCount = SoulzData.GetItemCount(4005);
		// Without card data the hero soul and train counts stay 0, which makes the owned side of
		// each count read 0.
		int heroSoulCount = 0;
		if (m_cardData != null)
		{
			heroSoulCount = m_cardData.piece_cnt;
		}

		int heroTrainCount = 0;
		if (m_cardData != null)
		{
			heroTrainCount = m_cardData.training_cnt;
		}

		// Uses the raw slot level rather than the clamped currentLevel that the normal item
		// description uses.
		string soulItemDescText = GameUtil.GetItemAbillityDesc(
				tblSoulItemData.ID, 
				DataTableExtention.LevelToGradeValue(tblSoulItemData, m_slotDataItem.Level));

		m_SoulItem_DescText_Top.text = soulItemDescText;
		m_SoulItem_DescText_Bot.text = soulItemDescText;
		CanUpgradeSoulItemInfo _info = new CanUpgradeSoulItemInfo();
		// Without card data _info keeps its default values, so needTrainCount below comes from a
		// fresh instance.
		bool canUpgradeSoulItem = (m_cardData == null) ? false : GameUtil.CanUpgradeSoulItem(m_cardData, out _info);

		string fomatText = TableUtil.GetString(eStringID.CURRENCY_FORMAT);
		// Owned count first, needed count second, the same order as the normal item counts.
		m_SoulItem_EssenceCount.text = Util.Format(fomatText,soulzCount, TableUtil.SoulItemActive.NeedEssence());
		m_SoulItem_HeroSoulCount.text = Util.Format(fomatText,heroSoulCount, TableUtil.SoulItemActive.NeedHeroSoul());
		m_SoulItem_GoldCount.text = TableUtil.SoulItemActive.NeedUpgradeGold().ToString();
 		m_SoulItem_TrainRequiredCount.text = Util.Format(TableUtil.GetString(eStringID.CURRENCY_FORMAT),heroTrainCount, _info.needTrainCount);

 		// cardId 0 stands for no card and is passed as is to the ownership and activation checks.
 		ulong cardId = 0;
 		if(m_cardData != null)
 			cardId = m_cardData.uid;

		bool bOtherCard = SoulzData.IsOtherUserCard(cardId);
		bool bCardActivated = GameUtil.IsActivateCard(cardId, m_cardTid);
		// True only for levels 1 to 5; a level 6 slot is false here and goes to the soul item path
		// instead.
		bool bDefaultUpgradeAvailable = (m_slotDataItem.Level >= 1 && m_slotDataItem.Level < 6) && !isActivatedSoulItem && !bOtherCard && bCardActivated && !canUpgradeSoulItem;
		// Soul item activation is offered only at exactly level 6 on an activated card that has no
		// active soul item yet.
		bool bSoulItemUpgradeAvailable = !isActivatedSoulItem && bCardActivated && m_slotDataItem.Level == 6;

		// 로비일때만 의미가 있는 값.
		bool bLobbyScene = SoulzMain.IsActiveScene(SceneName.lobby);
		// Branch order matters: an active soul item shows only the top text; activation needs
		// PublishSoulItem of at least 1; the normal upgrade comes last. Outside the lobby no
		// branch runs, so every layout stays hidden.
		if(bLobbyScene == true && isActivatedSoulItem == true)
		{
			m_Layout[eLayout.SoulItem_text_Top].SetActive(true);
		}
		else if(TableUtil.InitData.PublishSoulItem >= 1 && bLobbyScene == true && bSoulItemUpgradeAvailable == true && bCardActivated == true)
		{
			m_Layout[eLayout.InfoGrid_Bot].SetActive(true);
			m_Layout[eLayout.SoulItem_Info].SetActive(true);
			m_Layout[eLayout.SoulItem_Root].SetActive(true);
			
			// Reasons are checked in order: train count, then essence, then hero soul; the first
			// one that is short picks the panel, and only when none is short does the ready button
			// show.
			if(_info.result == eCanUpgradeResult_SoulItem.LowHeroTrainCount)
			{
				m_Layout[eLayout.SoulItem_TrainRequire].SetActive(true);		
			}
			else if(soulzCount < TableUtil.SoulItemActive.NeedEssence())
			{
				m_Layout[eLayout.SoulItem_Go2Shop].SetActive(true);
				m_SoulItem_UpgradeTipButton.SetData(UIUpgradeTipButton.eLayout.Craft);
			}
			else if(heroSoulCount < TableUtil.SoulItemActive.NeedHeroSoul())
			{
				m_Layout[eLayout.SoulItem_Go2Shop].SetActive(true);
				m_SoulItem_UpgradeTipButton.SetData(UIUpgradeTipButton.eLayout.Temple);
			}
			else
			{
				m_Layout[eLayout.SoulItem_UpgradeReady].SetActive(true);
			}
		}
		else if(bLobbyScene == true)
		{
			if(bDefaultUpgradeAvailable == true)
			{
				if(bCardActivated == true)
				{
					m_Layout[eLayout.InfoGrid_Bot].SetActive(true);
					m_Layout[eLayout.SoulItem_text_Top].SetActive(false);

					eCanUpgradeResult_DefaultItem _result;
					// Passes false for the fourth flag here, while both click handlers pass true
					// for the same check.
					bool canDefaultUpgrade = GameUtil.CanUpgradeSlot(cardId, m_cardTid, gradeType, m_slotDataItem, false, out _result);
		
					m_Layout[eLayout.NomalItem_Info].SetActive(true);
					m_Layout[eLayout.NomalItem_Root].SetActive(true);
		
					// Each shortage turns on Go2Shop with a tip kind; NotEnoughGold still shows
					// the ready button because its click handler opens the gold shop popup. Any
					// other failing result shows neither subpanel.
					if (_result == eCanUpgradeResult_DefaultItem.NotEnoughCardTier)
					{
						m_Layout[eLayout.NomalItem_Go2Shop].SetActive(true);
						m_DefaultItem_UpgradeTipButton.SetData(UIUpgradeTipButton.eLayout.Train);
					}
					else if(_result == eCanUpgradeResult_DefaultItem.NotEnoughEssen)
					{
						m_Layout[eLayout.NomalItem_Go2Shop].SetActive(true);
						m_DefaultItem_UpgradeTipButton.SetData(UIUpgradeTipButton.eLayout.Craft);
					}
					else if(_result == eCanUpgradeResult_DefaultItem.NotEnoughItemPieces)
					{
						m_Layout[eLayout.NomalItem_Go2Shop].SetActive(true);
						// Missing pieces point to the shop when the market has this item in stock
						// and to crafting otherwise.
						if(GameUtil.IsInStock(eMarketID.Item, m_slotDataItem.Tid) == true)
						{
							m_DefaultItem_UpgradeTipButton.SetData(UIUpgradeTipButton.eLayout.Shop);
						}
						else
						{
							m_DefaultItem_UpgradeTipButton.SetData(UIUpgradeTipButton.eLayout.Craft);
						}

					}
					else if (_result == eCanUpgradeResult_DefaultItem.NotEnoughGold)
					{
						m_Layout[eLayout.NomalItem_UpgradeReady].SetActive(true);
					}
					else if (canDefaultUpgrade)
					{
						m_Layout[eLayout.NomalItem_UpgradeReady].SetActive(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// The close callback runs on every hide, after the base hide, whichever path closed the popup.
	/// </summary>
	public override void HideUI()
	{
		base.HideUI();

		if (m_OnClose != null)
		{
			m_OnClose();
		}
	}
	
	/// <summary>
	/// Close and Escape both do nothing while an input delay is active, such as during an upgrade
	/// request.
	/// </summary>
	void OnClick_Close()
	{
		if (InputDelayManager.Instance.HasDelay())
			return;

		HideUISelf();
	}

	public override void OnEscapeKeyPress()
	{		
		if (InputDelayManager.Instance.HasDelay())
			return;

		HideUISelf();
	}

	/// <summary>
	/// Checks again at click time with the true flag; a gold shortage opens the gold shop popup,
	/// and any other failure returns silently.
	/// </summary>
	void OnClick_UpgradeToNextLevel()
	{
		if (InputDelayManager.Instance.HasDelay())
			return;

		if (m_cardData == null)
		{
			return;
		}
		
		ulong cardId = 0;
 		if(m_cardData != null)
 			cardId = m_cardData.uid;

		// ================================

		int gradeType = GameUtil.GetCardTierOrDefaultTier(m_cardData);

		eCanUpgradeResult_DefaultItem _result;
		bool bFlag = GameUtil.CanUpgradeSlot(cardId, m_cardTid, gradeType, m_slotDataItem, (true), out _result);

		if(_result == eCanUpgradeResult_DefaultItem.NotEnoughGold)
		{		
			// 골드 부족 팝업 오픈 하기
			GameUtil.ShowGotoCashShopPopup(PriceType.Gold, PopUp_SoulCashPanel);
			return;
		}
		
		if (bFlag)
		{
			// The 10 second delay blocks repeated taps until the reply arrives; the reply replaces
			// it with its own delay and clears it at the end.
			InputDelayManager.Instance.SetDelay(10f);
			Net.Instance.ReqUpgradeItem(m_cardData.uid, OnReply_ReqUpgradeItem);
		}
	}

	/// <summary>
	/// Plays effect 936 right away, then after 1.1 seconds invokes the success callback and opens
	/// the change popup with _prevLevel and the ack's item_level as the two levels, and clears the
	/// input delay.
	/// </summary>
	private void OnReply_ReqUpgradeItem(Net.upgradeItemAck _ack, int _prevLevel)
	{		
		InputDelayManager.Instance.SetDelay(6.1f); // dotween max delay

		SingletonDestroy<EffectInstance>.Instance.FireLocal(936,UIManager.Instance.transform, Vector3.zero, false);	 		

		// 강화 성공 연출 딜레이
		SoulzUnityExtention.WaitCoroutine(SoulzMain.Instance, 1.1f,(()=>
		{
			// Uses m_slotDataItem as stored by the last UpdateUI, since nothing in this popup
			// reloads it before the callback.
			if (m_OnSuccessUpgrade != null)
				m_OnSuccessUpgrade(m_slotDataItem.SlotIndex);

			Card _tblCard = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(_ack.changed_card.tid);
			int _preLevel = _ack.changed_card.item_level;

			UIPopUpSkillItem_Changes.ShowUIHelper(_tblCard.DefaultItem, _prevLevel, _tblCard.DefaultItem, _preLevel);
			InputDelayManager .Instance.ClearDelay();
		}));
	}

	/// <summary>
	/// The gold check runs first and shows the shop popup on a shortfall; unlike the level upgrade,
	/// no input delay is set while the request is pending.
	/// </summary>
	void OnClick_UpgradeToSoulItem()
	{		
		// Check and Get Card Data
		if (InputDelayManager.Instance.HasDelay())
			return;

		if (m_cardData == null)
		{
			return;
		}

		// check Gold
		int n_buyGold = TableUtil.SoulItemActive.NeedUpgradeGold();
		if (GameUtil.CanBuy_And_ShowGotoCashShopPopup(PriceType.Gold, n_buyGold, PopUp_SoulCashPanel) == false)
		{
			return;
		}

		CanUpgradeSoulItemInfo _info = new CanUpgradeSoulItemInfo();
		bool canUpgradeSoulItem= GameUtil.CanUpgradeSoulItem(m_cardData, out _info);
		if (canUpgradeSoulItem == false)
		{
			return;
		}

		// Packet Send
		Net.Instance.ActivateSoulItem(m_cardData.uid, OnReply_ActivateSoulItem);
	}

	/// <summary>
	/// Only the callback runs here; this popup redraws itself through ManagedRefresh, not in this
	/// reply.
	/// </summary>
	void OnReply_ActivateSoulItem()
	{
		// 스슬 번경에 의한 카드 리스트 갱신(소지중이면)
		if (m_OnSuccessUpgrade != null)
        {
			m_OnSuccessUpgrade(m_slotDataItem.SlotIndex);
        }
    }
	
	/// <summary>
	/// Runs the same check as the upgrade click; a gold shortage opens the gold shop popup, other
	/// failures go to UpgradeTipProcess with the result, and a passing check does nothing.
	/// </summary>
	void OnClick_UpgradeTip_DefaultItem()
	{
		if (InputDelayManager.Instance.HasDelay())
			return;

		ulong cardId = 0;
 		if(m_cardData != null)
 			cardId = m_cardData.uid;

		int gradeType = GameUtil.GetCardTierOrDefaultTier(m_cardData);

		eCanUpgradeResult_DefaultItem _result;
		bool bFlag = GameUtil.CanUpgradeSlot(cardId, m_cardTid, gradeType, m_slotDataItem, (true), out _result);

		if(_result == eCanUpgradeResult_DefaultItem.NotEnoughGold)
		{		
			// 골드 부족 팝업 오픈 하기
			GameUtil.ShowGotoCashShopPopup(PriceType.Gold, PopUp_SoulCashPanel);
			return;
		}
		
		if (bFlag == false)
		{
			GameUtil.UpgradeTipProcess(m_slotDataItem.SlotIndex, m_slotDataItem.Tid, _result);
        }
    }
	
	/// <summary>
	/// Essence is checked before hero souls, so with both short only the essence prompt appears;
	/// each Yes jumps to a lobby menu, and with neither short nothing happens.
	/// </summary>
	void OnClick_UpgradeTip_SoulItem()
	{
		if (InputDelayManager.Instance.HasDelay())
			return;

		int heroSoulCount = 0;
		if (m_cardData != null)
		{
			heroSoulCount = m_cardData.piece_cnt;
		}

		SoulItemActive tblSoulItem = TableUtil.SoulItemActive;

		// 에센스 부족. 제조팝업 이동.
		if (SoulzData.GetItemCount(4005) < tblSoulItem.NeedEssence())
		{
			string strMsg = TableUtil.GetString(eStringID.NOT_ENOUGH_ESSENCE);

			UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.YesNo, strMsg,
			(ePopUpAskResult __ask_result) =>
			{
				if (__ask_result == ePopUpAskResult.Yes)
				{
					LobbyController.Instance.Shortcut(LobbyMenu.Craft);
				}
			} );
		}
		// 영혼 부족.  제단팝업 이동.
		else if (heroSoulCount < tblSoulItem.NeedHeroSoul())
		{
			string strMsg = TableUtil.GetString(1000015089);

			UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.YesNo, strMsg,
			(ePopUpAskResult __ask_result) =>
			{
				if (__ask_result == ePopUpAskResult.Yes)
				{
					LobbyController.Instance.Shortcut(LobbyMenu.Temple);
				}
			} );
		}
	}
	
	void OnClick_ItemStock_Able()
	{
		if (InputDelayManager.Instance.HasDelay())
			return;

		string strMsg = TableUtil.GetString(1200001575);

		UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.YesNo, strMsg,
		(ePopUpAskResult __ask_result) =>
		{
			if (__ask_result == ePopUpAskResult.Yes 
				&& LobbyController.Instance != null)
			{
				LobbyController.Instance.shortcutProcesserMarket.Play(LobbyShortcutProcesserMarket.eTab.ItemShop);
			}
		} );
	}
}
