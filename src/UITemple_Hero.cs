/*
 * Drives one temple shop slot: a compact card, a separate detail panel and a cover object, all
 * supplied to InitOnce, which must run before anything else because it caches every child widget
 * and wires the buttons. SetData stores the shop entry and its index, then SetUI fills both views
 * in one of two ways: soul purchase for a hero the player already owns, or activation cost for one
 * they don't. UpdateSelect then decides which compact widgets show, based on whether the detail
 * panel is active. UpdateHiden keeps the cover up until a PlayerPrefs flag marks the slot
 * unlocked. The buy handlers check affordability, send a shop request, reload m_data from
 * SoulzData.mainData.t_shop[4] and redraw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITemple_Hero : MonoBehaviour
{
	public delegate void OnClickInfo_Delegate(int _shop_index);

	/// <summary>
	/// Current shop entry. SetUI does nothing while it is null, and every buy callback replaces it
	/// with the refreshed entry from the shop table.
	/// </summary>
	private Net.ShopData m_data;

	/// <summary>
	/// Position of this entry in the temple shop list; it keys the PlayerPrefs unlock flag and the
	/// t_shop[4] lookup after a purchase.
	/// </summary>
	private int m_shopIndex;

	/// <summary>
	/// Price of one purchase, cached by SetUI in the owned branch only; OnClick_Buy charges this
	/// cached value, so it is current only after SetUI has run.
	/// </summary>
	private int m_priceValueOne;

	/// <summary>
	/// Price for all remaining purchases before any hot-time adjustment; OnClick_BuyAll applies the
	/// same adjustment SetUI shows.
	/// </summary>
	private int m_priceValueAll;

	private Image m_illust;

	private Image m_topBG;

	private GameObject m_redDot;

	private GameObject m_newMark;

	private GameObject m_titleAcivation;

	private GameObject m_titleSoul;

	private GameObject m_selectedEffect;

	private Text m_heroName;

	private GameObject m_heroTitle;

	private GameObject m_buy;

	private Text m_buyPrice;

	private GameObject m_buyInfo_btn;

	private GameObject m_buyFree;

	private GameObject m_soldOut_btn;

	private GameObject m_info;

	private GameObject m_activeInfo_btn;

	private GameObject m_activeGold;

	private GameObject m_activeStone;

	private Text m_activeGoldText;

	private Text m_activeStoneText;

	private UIHeroTier m_tierSlot;

	private Animation m_btnAni;

	private GameObject m_detail;

	private Image m_topBG2;

	private Text m_heroNameDetail;

	private GameObject m_titleAcivationDetail;

	private GameObject m_titleSoulDetail;

	private UIHeroTier m_tierSlotDetail;

	private GameObject m_acitveInfo;

	private GameObject m_activeInfoGold;

	private GameObject m_activeInfoStone;

	private Text m_acitveInfoText;

	private Text m_activeInfoGoldText;

	private Text m_acitveInfoStoneText;

	private GameObject m_hiden;

	private Animation m_hidenAni;

	private GameObject m_buyinfo;

	private Text m_trainCount;

	private Slider m_trainFill;

	private Text m_pieceCount;

	private Slider m_pieceFill;

	private GameObject m_avail;

	private Text m_availCount;

	private Text m_onePrice;

	private Text m_allPrice;

	private Transform m_soulCurrent_Icon;

	private GameObject m_buyInfoAll;

	private GameObject m_buyInfoOne;

	private GameObject m_buyInfoFree;

	private GameObject m_soldOut;

	private UISoulzButton m_hidenBtnArea;

	private UISoulzButton m_slotBtnArea;

	private UISoulzButton m_buyAllBtnArea;

	private UISoulzButton m_buyOneBtnArea;

	private UISoulzButton m_buyFreeBtnArea;

	/// <summary>
	/// Slot position from InitOnce, passed to the tutorial manager as the button id argument.
	/// </summary>
	private int m_slot_index;

	/// <summary>
	/// Guards InitOnce so listeners and UIHeroTier components are added only once.
	/// </summary>
	private bool is_inited;

	/// <summary>
	/// Particle effects spawned by successful purchases; ClearEffects destroys them when the slot
	/// is deselected or disabled.
	/// </summary>
	private List<GameObject> m_effects = new List<GameObject>();

	private OnClickInfo_Delegate m_clickInfoAction;

	/// <summary>
	/// _detail and _hiden live outside this object's hierarchy, so all their lookups go through
	/// those transforms rather than base.transform.
	/// </summary>
	public void InitOnce(int _slot_index, Transform _detail, GameObject _hiden, UnityEngine.Events.UnityAction _clickAction, OnClickInfo_Delegate _clickInfoAction)
	{
		if (!is_inited)
		{
			m_slot_index = _slot_index;
			m_illust = base.transform.FindChild<Image>("HeroIllust_root/Image");
			m_topBG = base.transform.FindChild<Image>("TopBG");
			m_redDot = base.transform.Find("RedDot").gameObject;
			m_redDot.SetActive(false);
			m_newMark = base.transform.Find("NewMark").gameObject;
			m_selectedEffect = base.transform.Find("Selected").gameObject;
			m_heroName = base.transform.FindChild<Text>("Title/HeroName");
			m_heroTitle = base.transform.Find("Title").gameObject;
			m_titleAcivation = base.transform.Find("Title/Activation_Text").gameObject;
			m_titleSoul = base.transform.Find("Title/Soul_Text").gameObject;
			m_buyInfo_btn = base.transform.Find("BuyInfo").gameObject;
			m_buy = base.transform.Find("BuyInfo/BuyOneButton").gameObject;
			m_buyPrice = base.transform.FindChild<Text>("BuyInfo/BuyOneButton/Cost_num");
			m_buyFree = base.transform.Find("BuyInfo/BuyFreeButton").gameObject;
			m_soldOut_btn = base.transform.Find("SoldOut").gameObject;
			m_activeInfo_btn = base.transform.Find("ActiveInfo").gameObject;
			m_activeGold = base.transform.Find("ActiveInfo/ActiveGoldButton").gameObject;
			m_activeStone = base.transform.Find("ActiveInfo/ActiveStoneButton").gameObject;
			m_activeGoldText = base.transform.FindChild<Text>("ActiveInfo/ActiveGoldButton/Cost_num");
			m_activeStoneText = base.transform.FindChild<Text>("ActiveInfo/ActiveStoneButton/Cost_num");
			// AddComponent creates a new UIHeroTier on each call, which is one reason the
			// is_inited guard matters.
			m_tierSlot = base.transform.Find("TierSlot").gameObject.AddComponent<UIHeroTier>();
			m_info = base.transform.Find("InfoButton").gameObject;
			base.transform.FindChild<UISoulzButton>("InfoButton/btn_Area").onClick.AddListener(OnClick_Info);
			m_clickInfoAction = _clickInfoAction;
			m_slotBtnArea = base.transform.FindChild<UISoulzButton>("btn_Area");
			m_slotBtnArea.onClick.AddListener(_clickAction);
			m_btnAni = GetComponent<Animation>();
			m_hiden = _hiden;
			m_hidenAni = _hiden.GetComponent<Animation>();
			m_hidenBtnArea = _hiden.transform.FindChild<UISoulzButton>("btn_Area");
			m_hidenBtnArea.onClick.AddListener(OnClick_Hiden);
			m_detail = _detail.gameObject;
			m_topBG2 = _detail.FindChild<Image>("TopBG");
			m_heroNameDetail = _detail.FindChild<Text>("Title/HeroName");
			m_titleAcivationDetail = _detail.Find("Title/Activation_Text").gameObject;
			m_titleSoulDetail = _detail.Find("Title/Soul_Text").gameObject;
			m_tierSlotDetail = _detail.Find("TierSlot").gameObject.AddComponent<UIHeroTier>();
			m_buyinfo = _detail.Find("BuyInfo").gameObject;
			m_trainCount = _detail.FindChild<Text>("BuyInfo/Train/TrainCurrent_num");
			m_trainFill = _detail.FindChild<Slider>("BuyInfo/Train");
			m_pieceCount = _detail.FindChild<Text>("BuyInfo/HeroSoul/SoulCurrent_num");
			m_pieceFill = _detail.FindChild<Slider>("BuyInfo/HeroSoul");
			m_soulCurrent_Icon = _detail.Find("BuyInfo/HeroSoul/Icon");
			m_avail = _detail.Find("BuyInfo/AvailSoul").gameObject;
			m_availCount = _detail.FindChild<Text>("BuyInfo/AvailSoul/Avail_num");
			m_allPrice = _detail.FindChild<Text>("BuyInfo/BuyAllButton/Cost_num");
			m_onePrice = _detail.FindChild<Text>("BuyInfo/BuyOneButton/Cost_num");
			m_buyInfoAll = _detail.Find("BuyInfo/BuyAllButton").gameObject;
			m_buyInfoOne = _detail.Find("BuyInfo/BuyOneButton").gameObject;
			m_buyInfoFree = _detail.Find("BuyInfo/BuyFreeButton").gameObject;
			m_soldOut = _detail.Find("BuyInfo/SoldOut").gameObject;
			m_acitveInfo = _detail.Find("ActiveInfo").gameObject;
			m_activeInfoGold = _detail.Find("ActiveInfo/BuyGoldButton").gameObject;
			m_activeInfoStone = _detail.Find("ActiveInfo/BuyStoneButton").gameObject;
			m_acitveInfoText = _detail.FindChild<Text>("ActiveInfo/Option_text");
			m_activeInfoGoldText = _detail.FindChild<Text>("ActiveInfo/BuyGoldButton/Cost_num");
			m_acitveInfoStoneText = _detail.FindChild<Text>("ActiveInfo/BuyStoneButton/Cost_num");
			m_buyAllBtnArea = _detail.FindChild<UISoulzButton>("BuyInfo/BuyAllButton/btn_Area");
			m_buyAllBtnArea.onClick.AddListener(OnClick_BuyAll);
			m_buyOneBtnArea = _detail.FindChild<UISoulzButton>("BuyInfo/BuyOneButton/btn_Area");
			m_buyOneBtnArea.onClick.AddListener(OnClick_Buy);
			m_buyFreeBtnArea = _detail.FindChild<UISoulzButton>("BuyInfo/BuyFreeButton/btn_Area");
			// The free button shares OnClick_Buy with the one-purchase button; SetUI shows only
			// one of them at a time.
			m_buyFreeBtnArea.onClick.AddListener(OnClick_Buy);
			_detail.FindChild<UISoulzButton>("ActiveInfo/BuyGoldButton/btn_Area").onClick.AddListener(OnClick_Active);
			// Gold and stone buttons share OnClick_Active, which reads the currency from the hero
			// grade's ActivateType.
			_detail.FindChild<UISoulzButton>("ActiveInfo/BuyStoneButton/btn_Area").onClick.AddListener(OnClick_Active);
			is_inited = true;
		}
	}

	/// <summary>
	/// Runs in this order: draw the data, collapse the detail panel, apply the cover state, then
	/// re-register this slot's buttons with the tutorial manager under m_slot_index.
	/// </summary>
	public void SetData(Net.ShopData _data, int _index)
	{
		m_data = _data;
		m_shopIndex = _index;
		SetUI();
		SetSelect(_select: false);
		UpdateHiden();
		TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UITemplePanel_Slot, m_slot_index, m_slotBtnArea);
		TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UITemplePanel_Slot_Hiden, m_slot_index, m_hidenBtnArea);
		TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UITemplePanel_Slot, m_slot_index, eTutBtnID_Arg2.BuyAll, m_buyAllBtnArea);
		TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UITemplePanel_Slot, m_slot_index, eTutBtnID_Arg2.BuyOne, m_buyOneBtnArea);
		TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UITemplePanel_Slot, m_slot_index, eTutBtnID_Arg2.BuyFree, m_buyFreeBtnArea);
	}

	/// <summary>
	/// Redraws without touching selection, so an open detail panel stays open.
	/// </summary>
	public void UpdateUI()
	{
		SetUI();
		UpdateHiden();
	}

	/// <summary>
	/// Refreshes whenever the slot becomes active, so changes made while it was hidden show up.
	/// </summary>
	private void OnEnable()
	{
		UpdateUI();
	}

	/// <summary>
	/// Clicks are ignored while either the cover or the slot animation is playing. The unlock is
	/// saved first, then the cover clip plays forward from time 0. After the clip's length,
	/// UpdateHiden(true) removes the cover and plays the effect-on animation.
	/// </summary>
	private void OnClick_Hiden()
	{
		if (!m_hidenAni.isPlaying && !m_btnAni.isPlaying)
		{
			PlayerPrefsManager.SetUnLockTemple(m_shopIndex);
			m_hidenAni[m_hidenAni.clip.name].time = 0f;
			m_hidenAni[m_hidenAni.clip.name].speed = 1f;
			m_hidenAni.Play();
			UIManager.Instance.WaitCoroutine(m_hidenAni.clip.length, delegate
			{
				UpdateHiden(_new: true);
			});
		}
	}

	/// <summary>
	/// Lets the tutorial trigger the same unlock as a tap on the cover.
	/// </summary>
	public void ExcuteTempleTutorial()
	{
		OnClick_Hiden();
	}

	/// <summary>
	/// Unlocked: hides the cover, shows the slot and plays EffectOn only for a fresh unlock (_new),
	/// otherwise EffectOff. Locked: shows the cover with its clip at time 0 and speed -1 so it does
	/// not advance toward the opened state, and hides both the detail panel and the slot itself.
	/// </summary>
	private void UpdateHiden(bool _new = false)
	{
		if (PlayerPrefsManager.GetUnLockTemple(m_shopIndex))
		{
			m_hiden.SetActive(false);
			base.gameObject.SetActive(true);
			if (_new)
			{
				m_btnAni.Play("TempleOpenGacha_GetHero_Btn_EffectOn");
				return;
			}
			m_btnAni.Play("TempleOpenGacha_GetHero_Btn_EffectOff");
		}
		else
		{
			m_hiden.SetActive(true);
			m_hidenAni[m_hidenAni.clip.name].time = 0f;
			m_hidenAni[m_hidenAni.clip.name].speed = -1f;
			m_hidenAni.Play();
			m_detail.SetActive(false);
			base.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Returns early when m_data is null or when the tid has no data or string row. A missing
	/// illustration falls back to the M_Dummy sprite. eJobClass is set in both branches and colors
	/// both top backgrounds at the end.
	/// </summary>
	public void SetUI()
	{
		if (m_data == null)
		{
			return;
		}
		TBL.DataTable.Card value = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.map[m_data.tid];
		TBL.DataTable.Card value2 = null;
		TBL.StringTable.Card value3 = TBL.Container<TBL.StringTable.CardManager, TBL.StringTable.Card, int>.map[m_data.tid];
		if (value == null || value3 == null)
		{
			return;
		}
		m_illust.sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_heroillust, value.Illust_Full);
		if (m_illust.sprite == null)
		{
			m_illust.sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_heroillust, "M_Dummy");
		}
		m_heroName.text = value3.Name;
		m_heroNameDetail.text = value3.Name;
		eJobClass eJobClass = eJobClass.None;
		// Owned branch: shows the soul title and buy widgets, and reads tier and progress from the
		// player's own card.
		if (SoulzData.HasCard(m_data.tid))
		{
			m_newMark.SetActive(false);
			m_titleAcivation.SetActive(false);
			m_titleSoul.SetActive(true);
			m_titleAcivationDetail.SetActive(false);
			m_titleSoulDetail.SetActive(true);
			m_buyInfo_btn.SetActive(true);
			m_activeInfo_btn.SetActive(false);
			m_buyinfo.SetActive(true);
			m_acitveInfo.SetActive(false);
			Net.CardData cardData = SoulzData.FindCardFromMyCollection(m_data.tid);
			eJobClass = SoulzData.GetJobClass(cardData);
			// Both prices come from price row 4007, indexed from buy_cnt - 1. For example, with
			// max_cnt 10 and buy_cnt 3: num = 7, the one price is GetPrice(2, 1) and the all price
			// is GetPrice(2, 7).
			TBL.DataTable.Price data = TBL.Container<TBL.DataTable.PriceManager, TBL.DataTable.Price, int>.GetData(4007);
			m_priceValueOne = data.GetPrice(m_data.buy_cnt - 1, 1);
			m_buyPrice.text = m_priceValueOne.ToString();
			m_onePrice.text = m_priceValueOne.ToString();
			int num = m_data.max_cnt - m_data.buy_cnt;
			m_priceValueAll = data.GetPrice(m_data.buy_cnt - 1, num);
			m_allPrice.text = m_priceValueAll.ToString();
			// Tier defaults to 1 when the card is missing or reports zero or less, so the grade
			// lookup gets a usable key.
			int num2 = 1;
			if (cardData != null)
			{
				num2 = cardData.tier;
			}
			if (num2 <= 0)
			{
				num2 = 1;
			}
			TBL.DataTable.HeroGrade heroGrade = TBL.Container<TBL.DataTable.HeroGradeManager, TBL.DataTable.HeroGrade, int>.GetData(num2);
			m_tierSlotDetail.SetTier(num2);
			m_tierSlot.SetTier(num2);
			m_trainCount.text = string.Concat(cardData.training_cnt, "/", heroGrade.TrainTimes2Next);
			// Each bar holds a fraction of the grade's requirement. For example, training_cnt 3
			// with TrainTimes2Next 5 gives 0.6.
			m_trainFill.value = (float)cardData.training_cnt / (float)heroGrade.TrainTimes2Next;
			m_pieceCount.text = string.Concat(cardData.piece_cnt, "/", heroGrade.HeroPiecePerTrain);
			m_pieceFill.value = (float)cardData.piece_cnt / (float)heroGrade.HeroPiecePerTrain;
			m_availCount.text = "X " + num.ToString();
			// Only one of four button layouts applies, checked in order: sold out when buy_cnt
			// reaches max_cnt; free layout (buy-all plus free) when the one price is zero or less;
			// only buy-one when one purchase remains; otherwise both buy-all and buy-one.
			if (m_data.buy_cnt >= m_data.max_cnt)
			{
				m_buyInfoAll.SetActive(false);
				m_buyInfoOne.SetActive(false);
				m_buyInfoFree.SetActive(false);
				m_soldOut.SetActive(true);
				m_buy.SetActive(false);
				m_buyFree.SetActive(false);
				m_soldOut_btn.SetActive(true);
			}
			else if (m_priceValueOne <= 0)
			{
				m_buyInfoAll.SetActive(true);
				m_buyInfoOne.SetActive(false);
				m_buyInfoFree.SetActive(true);
				m_soldOut.SetActive(false);
				m_buy.SetActive(false);
				m_buyFree.SetActive(true);
				m_soldOut_btn.SetActive(false);
			}
			else if (num <= 1)
			{
				m_buyInfoAll.SetActive(false);
				m_buyInfoOne.SetActive(true);
				m_buyInfoFree.SetActive(false);
				m_soldOut.SetActive(false);
				m_buy.SetActive(true);
				m_buyFree.SetActive(false);
				m_soldOut_btn.SetActive(false);
			}
			else
			{
				m_buyInfoAll.SetActive(true);
				m_buyInfoOne.SetActive(true);
				m_buyInfoFree.SetActive(false);
				m_soldOut.SetActive(false);
				m_buy.SetActive(true);
				m_buyFree.SetActive(false);
				m_soldOut_btn.SetActive(false);
			}
			// When buy-all is visible and the temple buy-all hot time is active, the marker shows
			// the percentage. The price text then shows the base price and the adjusted price,
			// base + base * figures / 100, rounded. For example, 1000 at -20 gives 800.
			Net.Hottime hotTime = SoulzData.GetHotTime(DefineValue.HotTime.TEMPLE_ALL_BUY_RATE);
			if (m_buyInfoAll.activeSelf && hotTime != null)
			{
				m_buyInfoAll.transform.Find("HotTime_marker").gameObject.SetActive(true);
				m_buyInfoAll.transform.FindChild<Text>("HotTime_marker/HotTime_text").text = hotTime.application_figures + "%";
				m_allPrice.text = Util.Format(TableUtil.GetString(1100005021), m_priceValueAll.ToString(), Mathf.RoundToInt(m_priceValueAll + m_priceValueAll * (hotTime.application_figures / 100f)));
			}
			else
			{
				m_buyInfoAll.transform.Find("HotTime_marker").gameObject.SetActive(false);
			}
		}
		else
		{
			// Not-owned branch: shows activation widgets. The job class comes from the card row
			// whose id is this card's CardType, and the tier comes from the shop entry's
			// card_tier.
			m_newMark.SetActive(true);
			m_titleAcivation.SetActive(true);
			m_titleSoul.SetActive(false);
			m_titleAcivationDetail.SetActive(true);
			m_titleSoulDetail.SetActive(false);
			m_buyInfo_btn.SetActive(false);
			m_activeInfo_btn.SetActive(true);
			m_buyinfo.SetActive(false);
			m_acitveInfo.SetActive(true);
			value2 = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.map[value.CardType];
			eJobClass = value2.GetJobClass();
			TBL.DataTable.HeroGrade heroGrade = TBL.Container<TBL.DataTable.HeroGradeManager, TBL.DataTable.HeroGrade, int>.GetData(m_data.card_tier);
			m_tierSlotDetail.SetTier(m_data.card_tier);
			m_tierSlot.SetTier(m_data.card_tier);
			m_acitveInfoText.text = string.Format(TableUtil.GetString(1000013230), m_data.card_tier);
			// ActivateType 4002 shows the stone button priced with ActivateCost; any other type
			// shows the gold button priced with ActivateGoldCost.
			if (heroGrade.ActivateType == 4002)
			{
				m_activeGold.SetActive(false);
				m_activeStone.SetActive(true);
				m_activeInfoGold.SetActive(false);
				m_activeInfoStone.SetActive(true);
				m_activeStoneText.text = UIUtil.ToPriceString(heroGrade.ActivateCost);
				m_acitveInfoStoneText.text = UIUtil.ToPriceString(heroGrade.ActivateCost);
			}
			else
			{
				m_activeGold.SetActive(true);
				m_activeStone.SetActive(false);
				m_activeInfoGold.SetActive(true);
				m_activeInfoStone.SetActive(false);
				m_activeGoldText.text = UIUtil.ToPriceString(heroGrade.ActivateGoldCost);
				m_activeInfoGoldText.text = UIUtil.ToPriceString(heroGrade.ActivateGoldCost);
			}
		}
		DefineValue.ClassInfo jobClassInfo = DefineValue.Instance.GetJobClassInfo(eJobClass);
		m_topBG.color = jobClassInfo.color;
		m_topBG2.color = jobClassInfo.color;
		// Called last because the branches above set m_buyInfo_btn, m_activeInfo_btn and
		// m_soldOut_btn, and the selection state has to override them.
		UpdateSelect();
	}

	/// <summary>
	/// The detail panel's active state is the selection state; UpdateSelect reads it back through
	/// activeSelf.
	/// </summary>
	public void SetSelect(bool _select)
	{
		m_detail.SetActive(_select);
		UpdateSelect();
	}

	/// <summary>
	/// Selected: shows the highlight and info button and hides the compact title, tier and action
	/// buttons. In the detail panel it shows either the available count or sold out.
	/// </summary>
	public void UpdateSelect()
	{
		if (m_detail.activeSelf)
		{
			m_selectedEffect.SetActive(true);
			m_info.SetActive(true);
			m_heroTitle.SetActive(false);
			m_buyInfo_btn.SetActive(false);
			m_activeInfo_btn.SetActive(false);
			m_soldOut_btn.SetActive(false);
			m_tierSlot.gameObject.SetActive(false);
			if (m_data != null && m_data.buy_cnt >= m_data.max_cnt)
			{
				m_avail.SetActive(false);
				m_soldOut.SetActive(true);
			}
			else
			{
				m_avail.SetActive(true);
				m_soldOut.SetActive(false);
			}
			return;
		}
		// Deselected: spawned purchase effects are destroyed, and the compact title, tier and the
		// buy or activate button return based on ownership.
		ClearEffects();
		m_selectedEffect.SetActive(false);
		m_info.SetActive(false);
		m_heroTitle.SetActive(true);
		m_tierSlot.gameObject.SetActive(true);
		if (SoulzData.HasCard(m_data.tid))
		{
			m_buyInfo_btn.SetActive(true);
			m_activeInfo_btn.SetActive(false);
		}
		else
		{
			m_buyInfo_btn.SetActive(false);
			m_activeInfo_btn.SetActive(true);
		}
		m_soldOut.SetActive(false);
		if (m_data != null && m_data.buy_cnt >= m_data.max_cnt)
		{
			m_soldOut_btn.SetActive(true);
		}
		else
		{
			m_soldOut_btn.SetActive(false);
		}
	}

	/// <summary>
	/// Activation: needs the temple panel and the grade row for card_tier. It checks funds only for
	/// types 4002 (ActivateCost) and 4001 (ActivateGoldCost), then requests one item with card_tier
	/// as the third argument.
	/// </summary>
	private void OnClick_Active()
	{
		UITemplePanel_new uI_N = UIManager.Instance.GetUI_N<UITemplePanel_new>();
		if (uI_N == null)
		{
			return;
		}
		TBL.DataTable.HeroGrade data = TBL.Container<TBL.DataTable.HeroGradeManager, TBL.DataTable.HeroGrade, int>.GetData(m_data.card_tier);
		if (data == null)
		{
			return;
		}
		if (data.ActivateType == 4002)
		{
			if (!GameUtil.CanBuy_And_ShowGotoCashShopPopup((PriceType)data.ActivateType, data.ActivateCost, uI_N.PopUp_SoulCashPanel))
			{
				return;
			}
		}
		else if (data.ActivateType == 4001 && !GameUtil.CanBuy_And_ShowGotoCashShopPopup((PriceType)data.ActivateType, data.ActivateGoldCost, uI_N.PopUp_SoulCashPanel))
		{
			return;
		}
		// On success, the entry is reloaded and redrawn before the new-hero popup opens; choosing
		// more info opens the card info popup. Error 186 goes to the panel's expired-item handler,
		// and other codes are ignored here.
		Net.Instance.ReqBuyShopItem(m_shopIndex, eMarketID.Temple, m_data.card_tier, 1, delegate(Net.BuyShopItemAck __ack)
		{
			if (__ack.ERRORCODE == 0)
			{
				m_data = SoulzData.mainData.t_shop[4][m_shopIndex];
				SetUI();
				UIPopUp_NewHero.ShowUIHelper(__ack.hero_info.uid, delegate(UIPopUp_NewHero.eResult __ret)
				{
					if (__ret == UIPopUp_NewHero.eResult.ShowMoreInfo)
					{
						UIPopUp_CardInfo.ShowUIHelper(UIPopUp_CardInfo.eOpenType.UIPopUp_NewHero, __ack.hero_info.tid, __ack.hero_info);
					}
				});
			}
			else if (__ack.ERRORCODE == 186)
			{
				UIManager.Instance.GetUI_N<UITemplePanel_new>().OnErrorExpiredItem();
			}
		});
	}

	/// <summary>
	/// Single purchase: checks gold against the cached m_priceValueOne, then requests one item with
	/// 0 as the third argument.
	/// </summary>
	private void OnClick_Buy()
	{
		UITemplePanel_new uI_N = UIManager.Instance.GetUI_N<UITemplePanel_new>();
		if (!(uI_N == null) && GameUtil.CanBuy_And_ShowGotoCashShopPopup(PriceType.Gold, m_priceValueOne, uI_N.PopUp_SoulCashPanel))
		{
			Net.Instance.ReqBuyShopItem(m_shopIndex, eMarketID.Temple, 0, 1, delegate(Net.BuyShopItemAck __ack)
			{
				if (__ack.ERRORCODE == 0)
				{
					m_data = SoulzData.mainData.t_shop[4][m_shopIndex];
					// Effect 921 is spawned at the soul icon's local position under its parent,
					// emitting one particle per second, and is kept in m_effects for later
					// cleanup.
					GameObject item = SingletonDestroy<EffectInstance>.Instance.FireLocal(921, m_soulCurrent_Icon.parent, m_soulCurrent_Icon.localPosition);
					ParticleSystem componentInChildren = item.GetComponentInChildren<ParticleSystem>();
					ParticleSystem.EmissionModule emission = componentInChildren.emission;
					emission.rateOverTime = new ParticleSystem.MinMaxCurve(1f);
					m_effects.Add(item);
					SetUI();
				}
				else if (__ack.ERRORCODE == 186)
				{
					UIManager.Instance.GetUI_N<UITemplePanel_new>().OnErrorExpiredItem();
				}
			});
		}
	}

	/// <summary>
	/// Buy all: charges the hot-time-adjusted price when a hot time is active, otherwise the cached
	/// m_priceValueAll, and requests every remaining purchase (max_cnt - buy_cnt) at once.
	/// </summary>
	private void OnClick_BuyAll()
	{
		UITemplePanel_new uI_N = UIManager.Instance.GetUI_N<UITemplePanel_new>();
		if (uI_N == null)
		{
			return;
		}
		int value = m_priceValueAll;
		Net.Hottime hotTime = SoulzData.GetHotTime(DefineValue.HotTime.TEMPLE_ALL_BUY_RATE);
		if (hotTime != null)
		{
			value = Mathf.RoundToInt(m_priceValueAll + m_priceValueAll * (hotTime.application_figures / 100f));
		}
		if (!GameUtil.CanBuy_And_ShowGotoCashShopPopup(PriceType.Gold, value, uI_N.PopUp_SoulCashPanel))
		{
			return;
		}
		int _buy_count = m_data.max_cnt - m_data.buy_cnt;
		Net.Instance.ReqBuyShopItem(m_shopIndex, eMarketID.Temple, 0, _buy_count, delegate(Net.BuyShopItemAck __ack)
		{
			if (__ack.ERRORCODE == 0)
			{
				m_data = SoulzData.mainData.t_shop[4][m_shopIndex];
				GameObject item = SingletonDestroy<EffectInstance>.Instance.FireLocal(921, m_soulCurrent_Icon.parent, m_soulCurrent_Icon.localPosition);
				ParticleSystem componentInChildren = item.GetComponentInChildren<ParticleSystem>();
				ParticleSystem.EmissionModule emission = componentInChildren.emission;
				// Emission rate follows the bought count, capped at 30. For example, 7 bought
				// gives 7, and 50 bought gives 30.
				emission.rateOverTime = new ParticleSystem.MinMaxCurve(Mathf.Min(_buy_count, 30));
				m_effects.Add(item);
				SetUI();
			}
			else if (__ack.ERRORCODE == 186)
			{
				UIManager.Instance.GetUI_N<UITemplePanel_new>().OnErrorExpiredItem();
			}
		});
	}

	/// <summary>
	/// Hands this slot's shop index to the callback given to InitOnce, if one was set.
	/// </summary>
	private void OnClick_Info()
	{
		if (m_clickInfoAction != null)
		{
			m_clickInfoAction(m_shopIndex);
		}
	}

	private void OnDisable()
	{
		ClearEffects();
	}

	/// <summary>
	/// Entries already destroyed compare equal to null under Unity's overloaded equality and are
	/// skipped. The list is emptied afterwards either way.
	/// </summary>
	private void ClearEffects()
	{
		for (int i = 0; i < m_effects.Count; i++)
		{
			if (m_effects[i] != null)
			{
				UnityEngine.Object.Destroy(m_effects[i]);
			}
		}
		m_effects.Clear();
	}

	public Net.ShopData GetShopData()
	{
		return m_data;
	}
}
