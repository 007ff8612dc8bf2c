/*
 * Fills a hero card info panel, for a hero the player has activated or for one known only by its
 * table id. InitOnce must run first: it caches every child widget by path, adds the skill slot
 * wrapper component and wires the click handlers. SetData stores the tid and the card data, where
 * null card data means the hero is not activated. SetUI then reads the grade and card tables and
 * takes one of two paths: live values from the card, or table values with zero training. It fills
 * the progress bars, stats, soul item panel and upgrade layout, then applies the tab's visibility.
 * Slot clicks and the upgrade button all go through SelectHeroSlot.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using static Net;

using Edelweiss.Coroutine;

public class UICardInfo_Hero : MonoBehaviour
{
	//팝업 생성시 Inspector에 보여질 수 있도록
	[SerializeField] private int m_cardTid;
	/// <summary>
	/// Null for a hero not yet activated, and SetUI branches on that throughout.
	/// </summary>
	[SerializeField] private CardData m_cardData;
	/// <summary>
	/// Rebuilt on every SetUI from the card or from the tid alone. Slot selection and the soul item
	/// description read it afterwards.
	/// </summary>
	[SerializeField] private HeroSlotWrapperData m_heroSlotWrapper;

	#region [ HeroInfo ]
	/// <summary>
	/// Created at runtime by AddComponent in InitOnce, not taken from the prefab.
	/// </summary>
	public UIHeroSlotWrapper m_heroSlotWrapperUI;

	private Slider m_heroTrainCountSlider;
	private Text m_heroTrainCount;
	private Slider m_heroPieceCountSlider;
	private Text m_heroPieceCount;

	private Text m_heroCost;
	private Text m_heroTroop;
	private Text m_heroAttack;
	private Text m_heroDefense;
	private Text m_heroCritical;
	private Text m_heroPierce;
	private Text m_StatDefenseTatic;

	private GameObject m_heroImageFullRoot;
	private Image m_heroImageFull;

	private Image m_HeroTier;

	private Text m_HeroName;

	private Image m_heroClassIcon;
	#endregion [ HeroInfo ]

	private Text m_SoulItem_Base_text;
	private Image m_SoulItem_Item_image;
	private Text m_SoulItem_ItemTitle_text;
	private Text m_SoulItem_Special_text;
	private GameObject m_SoulItem_Option;

	private SoulItemUpgradeLayout m_SoulItem_UpgradeLayout;
	/// <summary>
	/// Groups the upgrade panel's references. They are assigned through the field itself, so the
	/// writes reach the stored struct rather than a copy.
	/// </summary>
	private struct SoulItemUpgradeLayout
	{
		public GameObject rootObject;
		public GameObject upgradeReadyRoot;
		public GameObject go2ShopRoot;

		public Text goldCount;
		public Text essenceCount;
		public Text heroSoulCount;
	}

	/// <summary>
	/// Guards InitOnce. A second full run would add another UIHeroSlotWrapper component and
	/// register the upgrade listener twice.
	/// </summary>
	private bool m_inited = false;
	public void InitOnce()
	{
		// 캐릭터 정보 설정
		if (m_inited)
			return;

		//TierSlot : 계급

		m_heroTrainCountSlider = gameObject.FindChild<Slider>("HeroInfo/Train/FillBar");
		// The bars only show progress and take no input.
		m_heroTrainCountSlider.interactable = false;
		m_heroTrainCount = gameObject.FindChild<Text>("HeroInfo/Train/Current_num");

		m_heroPieceCountSlider = gameObject.FindChild<Slider>("HeroInfo/HeroSoul/FillBar");
		m_heroPieceCountSlider.interactable = false;
		m_heroPieceCount = gameObject.FindChild<Text>("HeroInfo/HeroSoul/Current_num");

		m_heroCost = gameObject.FindChild<Text>("HeroInfo/Stats/Cost/Current_num");
		m_heroTroop = gameObject.FindChild<Text>("HeroInfo/Stats/Troop/Current_num");
		m_heroAttack = gameObject.FindChild<Text>("HeroInfo/Stats/Attack/Current_num");
		m_heroDefense = gameObject.FindChild<Text>("HeroInfo/Stats/Defense/Current_num");
		m_heroCritical = gameObject.FindChild<Text>("HeroInfo/Stats/Critical/Current_num");
		m_heroPierce = gameObject.FindChild<Text>("HeroInfo/Stats/Pierce/Current_num");
		m_StatDefenseTatic = gameObject.FindChild<Text>("HeroInfo/Stats/TacticDefense/Current_num");

		//슬롯의 계급 아이콘.단, Tier가 아님
		m_HeroTier = gameObject.FindChild<Image>("TierSlot/Icon/Roman_icon");
		m_HeroName = gameObject.FindChild<Text>("HeroName");
		m_HeroName.text = string.Empty;

		m_heroImageFullRoot = gameObject.FindChild<Transform>("HeroIllust_root").gameObject;
		m_heroImageFull = gameObject.FindChild<Image>("HeroIllust_root/Image");

		m_heroClassIcon = gameObject.FindChild<Image>("HeroInfo/Stats/Class_icon");

		//활성화 한 스킬리스트
		m_heroSlotWrapperUI = gameObject.transform.Find("HeroInfo/SkillSlotList").gameObject.AddComponent<UIHeroSlotWrapper>();
		// Each slot cell is built from the named prefab, and a click is reported back through
		// OnClick_HeroSlot with the slot index.
		m_heroSlotWrapperUI.InitOnce("UICell_SkillAndItemSlot", OnClick_HeroSlot);

		// Item Info : Soul Item
		m_SoulItem_Base_text = gameObject.FindChild<Text>("HeroInfo/SoulItem_info/Base/Base_text");
		m_SoulItem_Base_text.text = string.Empty;
		m_SoulItem_Item_image = gameObject.FindChild<Image>("HeroInfo/SoulItem_info/Item_image");
		m_SoulItem_Item_image.sprite = null;
		m_SoulItem_ItemTitle_text = gameObject.FindChild<Text>("HeroInfo/SoulItem_info/Title/ItemTitle_text");
		m_SoulItem_ItemTitle_text.text = string.Empty;
		m_SoulItem_Special_text = gameObject.FindChild<Text>("HeroInfo/SoulItem_info/Special/Special_text");
		m_SoulItem_Special_text.text = string.Empty;
		m_SoulItem_Option = gameObject.transform.Find("HeroInfo/SoulItem_info/Option").gameObject;

		//업그레이드 레이아웃
		m_SoulItem_UpgradeLayout.rootObject = gameObject.FindChild<Transform>("HeroInfo/SoulItem_info/Soul_Upgrade").gameObject;
		m_SoulItem_UpgradeLayout.upgradeReadyRoot = gameObject.FindChild<Transform>("HeroInfo/SoulItem_info/Soul_Upgrade/UpgradeReady").gameObject;

		m_SoulItem_UpgradeLayout.heroSoulCount = gameObject.FindChild<Text>("HeroInfo/SoulItem_info/Soul_Upgrade/SoulCount/Count_num");
		m_SoulItem_UpgradeLayout.essenceCount = gameObject.FindChild<Text>("HeroInfo/SoulItem_info/Soul_Upgrade/EssenceCount/Count_num");
		m_SoulItem_UpgradeLayout.goldCount = gameObject.FindChild<Text>("HeroInfo/SoulItem_info/Soul_Upgrade/GoldCount/Count_num");

		m_SoulItem_UpgradeLayout.go2ShopRoot = gameObject.FindChild<Transform>("HeroInfo/SoulItem_info/Soul_Upgrade/Go2Shop").gameObject;

		// Stays hidden until SetUI decides whether this hero qualifies for the upgrade.
		m_SoulItem_UpgradeLayout.rootObject.SetActive(false);

		// The upgrade button does not upgrade directly. It opens the Item slot's detail flow, the
		// same as tapping that slot.
		gameObject.FindChild<UISoulzButton>("HeroInfo/SoulItem_info/Soul_Upgrade/UpgradeReady/btn_area").onClick.AddListener(OnClick_UpgradeToSoulItem);

		m_inited = true;
	}

	/// <summary>
	/// _cardData may be null for a hero that is not activated. _tid alone then drives every lookup.
	/// </summary>
	public void SetData(int _tid, CardData _cardData, UIPopUp_CardInfo.eHeroTab _heroTab)
	{
		m_cardTid = _tid;
		m_cardData = _cardData;
		SetUI(_heroTab);
	}

	public void SetUI(UIPopUp_CardInfo.eHeroTab _heroTab)
	{
		// The tier selects the HeroGrade row and feeds every stat formula below.
		int _tier = GameUtil.GetCardTierOrDefaultTier(m_cardData);

		//히어로의 기본 테이블
		var heroGrade = TBL.Container<TBL.DataTable.HeroGradeManager, TBL.DataTable.HeroGrade, int>.GetData(_tier);

		//히어로의 절대 주소 테이블
		var hero = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(m_cardTid);

		//활성 히어로면 UID를 아니라면 0을 사용
		ulong _uid = 0;
		// A uid of 0 marks a hero that is not activated. It is passed to the slot wrapper and to
		// IsActivateCard.
		if (m_cardData != null)
			_uid = m_cardData.uid;

		eJobClass _jobClass = eJobClass.None;

		//활성화한 히어로. 이는 가변값이므로 Card Data에서 가지고 있음
		if (m_cardData != null)
		{
			_jobClass = SoulzData.GetJobClass(m_cardData);
		}
		//비활성화
		else
		{
			_jobClass = hero.GetJobClass();
		}


		m_heroClassIcon.sprite = GameUtil.GetClassIcon(_jobClass);

		//Frame 티어 이미지
		m_HeroTier.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.General_Icon, heroGrade.GradeIcon);
		m_HeroName.text = hero.Text_Name();

		gameObject.FindChild<Image>("Union_icon").sprite = GameUtil.GetUnionSprite((eUnion)hero.HeroCategory);

		m_heroImageFull.sprite = GameUtil.GetHeroImageFull(hero);
		// The tint depends on both tid and card data, so an owned card and a table-only card can
		// look different.
		m_heroImageFull.color = GameUtil.GetHeroImageColor(m_cardTid, m_cardData);

		// Clears effect objects spawned by an earlier SetUI on this same panel, so repeated calls
		// don't stack them.
		UIBase.RemoveChildren(m_heroImageFull.transform);
		UIBase.RemoveChildren(m_SoulItem_Item_image.transform);

		if (m_cardData != null)
		{
			if (m_cardData.soul_item > 0)
			{
				// The illustration effect is added only for an owned card whose soul_item is above
				// zero.
				AssetBundleManager.Instance.CreateObject(AssetBundleType.ui_HeroIllustFX6T, hero.SoulFX_illu).transform.SetParent(m_heroImageFull.transform, false);
			}
		}
		
		// The soul item effect is spawned in both branches, taken from the hero's SoulItemID row.
		var _skillAndItem = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.map[hero.SoulItemID];
		var _iconPath = _skillAndItem.SoulFX_item;		

		//Soul Item Image
		AssetBundleManager.Instance.CreateObject(AssetBundleType.ui_ItemillustFX, _iconPath).transform.SetParent(m_SoulItem_Item_image.transform, false);



		//히어로 스킬 및 아이템 Set
		if (m_cardData != null)
		{
			m_heroSlotWrapper = HeroSlotWrapperData.Create(m_cardData);
		}
		else
		{
			m_heroSlotWrapper = HeroSlotWrapperData.CreateFromNotAcvtivateHero(m_cardTid);
		}

		// Selection is reset so no slot stays highlighted from the previous hero.
		m_heroSlotWrapperUI.SetData(_uid, m_cardTid, _tier, m_heroSlotWrapper);
		m_heroSlotWrapperUI.SetSelect(eHeroSlotIndex.None);


		TBL.DataTable.Card card = null;
		int trainCount = 0;
		int pieceCount = 0;

		int currentTroop = 0;
		int currentCost = 0;
		int currentAttack = 0;
		float currentDefense = 0f;
		//치명타 증가율 증가
		float currentCritical = 0f;
		//피어스 증가율 증가
		float currentPierce = 0f;
		float defenseTatic = 0f;

		//현재 카드 상태
		if (m_cardData != null)
		{
			// An owned card reads its card row through base_id, while a card that is not activated
			// uses hero.CardType as the key into the same table.
			card = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.map[m_cardData.base_id];
			trainCount = m_cardData.training_cnt;
			pieceCount = m_cardData.piece_cnt;

			currentTroop = GameUtil.CalTrainHP(card.SoldierNum, _tier, trainCount);
			currentCost = GameUtil.CalCost(m_cardData);
			// The attack value is rounded up for display: for example, 41.2 becomes 42.
			currentAttack = Mathf.CeilToInt(GameUtil.CalAttack_N(m_cardData, false, false, false, false));
			currentDefense = GameUtil.CalDefense_N(m_cardData, false, false, false, false);
			currentCritical = GameUtil.CalCritical_N(m_cardData, false, false, false, false);
			currentPierce = GameUtil.CalPierce_N(m_cardData, false, false, false, false);
			//+@+_level : 원수는 수비력 증가 없음
			defenseTatic = GameUtil.CalDefenseTatic_N(m_cardData, false, false, false, false);
		}
		//아직 비활성화된  카드.그래도 좌측 상단의 전투력을 보여주기 위해서 계산식 사용
		else
		{
			card = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.map[hero.CardType];
			// Training and piece counts are zero, so the formulas give the base values at this
			// tier.
			trainCount = 0;
			pieceCount = 0;

			ItemSlotData _itemSlotData = m_heroSlotWrapper.ItemSlotData;
			List<SkillSlotData> _skillSlotList = m_heroSlotWrapper.GetSkillSlotDataList();

			currentTroop = GameUtil.CalTrainHP(card.SoldierNum, _tier, trainCount);
			currentCost = GameUtil.CalCost(card.Cost, _tier, _itemSlotData, _skillSlotList);
			// Attack here is derived from currentTroop, so the troop calculation must come before
			// it.
			currentAttack = GameUtil.CalAttack_N(currentTroop, _tier, _itemSlotData, _skillSlotList);
			currentDefense = GameUtil.CalDefense_N(_jobClass, _tier, trainCount, _itemSlotData, _skillSlotList);
			currentCritical = GameUtil.CalCritical_N(_tier, trainCount, _itemSlotData, _skillSlotList);
			currentPierce = GameUtil.CalPierce_N(_tier, trainCount, _itemSlotData, _skillSlotList);
			//+@+_level : 원수는 수비력 증가 없음
			defenseTatic = GameUtil.CalDefenseTatic_N(_jobClass, _tier, trainCount, _itemSlotData, _skillSlotList);
		}

		var _heroGrade = TBL.Container<TBL.DataTable.HeroGradeManager, TBL.DataTable.HeroGrade, int>.map[_tier];

		// The bar clamps while the text does not. With 7 trainings and TrainTimes2Next of 5, the
		// bar is full and the text reads "7/5".
		m_heroTrainCountSlider.value = Mathf.Clamp01((float)trainCount / (float)_heroGrade.TrainTimes2Next);
		m_heroTrainCount.text = trainCount + "/" + _heroGrade.TrainTimes2Next;

		m_heroPieceCountSlider.value = Mathf.Clamp01((float)pieceCount / (float)_heroGrade.HeroPiecePerTrain);
		m_heroPieceCount.text = pieceCount + "/" + _heroGrade.HeroPiecePerTrain;

		//통솔력 정도는 그냥 놔줌;;소수점 표시가 그려계..
		m_heroTroop.text = currentTroop.ToString();
		m_heroCost.text = currentCost.ToString();
		m_heroAttack.text = currentAttack.ToString();
		// Defense uses default float formatting, while critical and pierce keep at most two
		// decimals: 12.345 shows as "12.35%" and 12.5 as "12.5%".
		m_heroDefense.text = currentDefense + "%";
		m_heroCritical.text = currentCritical.ToString("0.##") + "%";
		m_heroPierce.text = currentPierce.ToString("0.##") + "%";
		m_StatDefenseTatic.text = defenseTatic + "%";


		//Soul Item
		var _skillAndItem1 = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(hero.DefaultItem);

		var _skillAndItem2 = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(hero.SoulItemID);


		// The base text uses the slot's item Tid, with the value taken from DefaultItem's row at
		// the current maximum tier.
		ItemSlotData _heroItemSlotData = m_heroSlotWrapper.ItemSlotData;

		m_SoulItem_Base_text.text = GameUtil.GetItemAbillityDesc(_heroItemSlotData.Tid,
			_skillAndItem1.LevelToGradeValue(TableUtil.InitData.CurrentMaxTier));
		

		m_SoulItem_ItemTitle_text.text = _skillAndItem2.Text_Name();

		m_SoulItem_Special_text.text = _skillAndItem2.Text_AbillityDesc();
		
		// This sprite sits under the effect object that was parented to the same image earlier.
		m_SoulItem_Item_image.sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_Itemillust, _skillAndItem2.ItemIllust);



		//Soul item upgrade
		bool _isInLobby = SoulzMain.IsActiveScene(SceneName.lobby);

		bool _isActivatedSoulItem = SoulzData.IsActivatedSoulItem(m_cardData);

		// 히어로 기본능력이 활성화 됐는가.
		bool _isActivateFromBaseAbility = GameUtil.IsActivateCard(_uid, m_cardTid);

		// Costs are filled every time, even when the upgrade layout ends up hidden.
		this.m_SoulItem_UpgradeLayout.essenceCount.text = TableUtil.SoulItemActive.NeedEssence().ToString();
		this.m_SoulItem_UpgradeLayout.heroSoulCount.text = TableUtil.SoulItemActive.NeedHeroSoul().ToString();
		this.m_SoulItem_UpgradeLayout.goldCount.text = TableUtil.SoulItemActive.NeedUpgradeGold().ToString();


		CanUpgradeSoulItemInfo _upgradeInfo = new CanUpgradeSoulItemInfo();

		// 로비 셋팅
		bool isVisibleUpgradeButton = (
			!_isActivatedSoulItem &&
			_isActivateFromBaseAbility &&
			GameUtil.CanUpgradeSoulItem(m_cardData, out _upgradeInfo));

		// 초기화
		{
			// Everything is hidden first, then re-enabled by case. An activated soul item shows
			// neither the option nor the upgrade panel. A soul item that is not activated shows
			// the option, unless the scene is the lobby and the button is visible; then the
			// upgrade panel replaces the option. CanUpgradeSoulItem is evaluated only if the soul
			// item is not activated and the base ability is.
			m_SoulItem_Option.SetActive(false);
			m_SoulItem_UpgradeLayout.rootObject.SetActive(false);
			m_SoulItem_UpgradeLayout.upgradeReadyRoot.SetActive(false);
		}

		// 옵션 셋팅
		if (!_isActivatedSoulItem)
		{
			m_SoulItem_Option.SetActive(true);
		}

		// 업그레이드 셋팅
		if (_isActivatedSoulItem)
		{
			m_SoulItem_Option.SetActive(false);
		}
		else if (_isInLobby)
		{
			if (isVisibleUpgradeButton)
			{
				m_SoulItem_Option.SetActive(false);
				m_SoulItem_UpgradeLayout.rootObject.SetActive(true);
				m_SoulItem_UpgradeLayout.upgradeReadyRoot.SetActive(true);
			}
		}


		// Tab visibility is applied last, so it holds for the newly filled data.
		ChangedHeroTab(_heroTab);
	}

	public void ChangedHeroTab(UIPopUp_CardInfo.eHeroTab _tab)
	{
		// The full illustration is hidden on the Soul_Item and Stat tabs and shown on every other
		// tab.
		if(_tab == UIPopUp_CardInfo.eHeroTab.Soul_Item ||
			_tab == UIPopUp_CardInfo.eHeroTab.Stat)
		{
			m_heroImageFullRoot.gameObject.SetActive(false);
		}
		else
		{
			m_heroImageFullRoot.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Called by the slot wrapper UI when a cell is clicked.
	/// </summary>
	void OnClick_HeroSlot(eHeroSlotIndex _index)
	{
		SelectHeroSlot(_index);
	}

	/// <summary>
	/// Entry point by item: it maps the item's tid to a slot index. A null item or a tid that
	/// matches no slot does nothing.
	/// </summary>
	public void SelectHeroSlot(ItemData _item)
	{
		if (_item == null)
			return;

		eHeroSlotIndex index = m_heroSlotWrapper.FindIndexFromTid(_item.tid);

		if (index != eHeroSlotIndex.None)
			SelectHeroSlot(index);
	}

	void SelectHeroSlot(eHeroSlotIndex _index)
	{
		// The detail flow opens only when the wrapper allows it. Closing the popup calls
		// OnClose_HeroSlotInfoPopup.
		if (m_heroSlotWrapperUI.CanShowDetail(_index, m_heroSlotWrapper))
		{
			m_heroSlotWrapperUI.SelectProcess(_index, m_heroSlotWrapper, m_cardData, m_cardTid,
				OnClose_HeroSlotInfoPopup, OnSuccess_Upgrade);
		}
	}

	void OnClose_HeroSlotInfoPopup()
	{
		// Clears the slot highlight once the detail popup closes.
		m_heroSlotWrapperUI.SetSelect(eHeroSlotIndex.None);
	}

	void OnSuccess_Upgrade(eHeroSlotIndex _index)
	{
	}

	/// <summary>
	/// Shows or hides the whole panel.
	/// </summary>
	public void SetActiveInfo(bool _active)
	{
		gameObject.SetActive(_active);
	}

	void OnClick_UpgradeToSoulItem()
	{
		SelectHeroSlot(eHeroSlotIndex.Item);
	}

	/// <summary>
	/// The hero soul shortfall is checked first, and the essence check runs only when soul is
	/// sufficient. With null card data, the soul count is treated as 0. Answering Yes jumps to the
	/// Temple or Craft menu, and if both needs are met nothing is shown.
	/// </summary>
	void OnClick_UpgradeTip_SoulItem()
	{
		int currentHeroSoulCount = 0;
		if (m_cardData != null)
			currentHeroSoulCount = m_cardData.piece_cnt;

		var info = TableUtil.SoulItemActive;

		
		if (currentHeroSoulCount < info.NeedHeroSoul())
		{
			string str = TableUtil.GetString(1000015089);
			
			UIPopUp_AskPanel_General.ShowUIHelper(
				UIPopUp_AskPanel_General.eOpenType.YesNo,
				str,
				(ePopUpAskResult __ask_result) =>
				{
					if (__ask_result == ePopUpAskResult.Yes)
					{
						LobbyController.Instance.Shortcut(LobbyMenu.Temple);
					}
				});
			
		}
		else if (SoulzData.GetItemCount(4005) < info.NeedEssence())
		{
			string str = TableUtil.GetString(eStringID.NOT_ENOUGH_ESSENCE);
			UIPopUp_AskPanel_General.ShowUIHelper(
				UIPopUp_AskPanel_General.eOpenType.YesNo,
				str,
				(ePopUpAskResult __ask_result) =>
				{
					if (__ask_result == ePopUpAskResult.Yes)
					{
						LobbyController.Instance.Shortcut(LobbyMenu.Craft);
					}
				});
			
		}
	}
}
