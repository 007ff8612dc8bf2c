/*
 * Draws one cell of a hero collection list for a card table id, with or without owned card data.
 * SetData runs InitOnce, stores the id, card and callbacks, and re-registers both buttons with the
 * tutorial manager before calling UpdateUI. UpdateUI reads the card and grade tables, then sets
 * the job class, colors, counts and icons. It shows a red dot when the hero can train or tier up,
 * or is in Temple stock. Heroes not yet activated get an activation overlay. The buttons pass the
 * stored id and card back through the callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;
using TBL.DataTable;
using TBL;

public class UICell_HeroCollection : MonoBehaviour
{
	[SerializeField]
	private Net.CardData			m_cardData;
	[SerializeField]
	private int						m_cardTid;

	private Image					m_illust;
	private Image					m_classIcon;

	private Image					m_grade;
	private Text					m_trainCurrentNum;
	private Text					m_peiceCurrentNum;

	private GameObject				m_redDot;
	private GameObject				m_tierSlot;
	private GameObject				m_selectMarking;

	private UISoulzButton			m_btnInfo;

	private Text					m_unitCount;
	private Image					m_Union_icon;

	private UISoulzButton			m_activateButtonArea;
	private Text					m_activatedHeroSoul;

	/// <summary>
	/// Graphics recolored together with the job-class color; the troop count text is found both
	/// here and as m_unitCount.
	/// </summary>
	private List<UnityEngine.UI.Graphic> m_jobClassColorTargets = new List<UnityEngine.UI.Graphic>();
	public enum eBlockReasonLayout
	{
		Root,
		FrameCover,
		NotActivated,
		NotActivatedGlow,
		NotEnoughPieces,
		NotEnoughUserGrade,
		AlreadyTraining,
	}
	/// <summary>
	/// Overlay parts by role; Root is the parent that shows or hides the whole overlay.
	/// </summary>
	private Dictionary<eBlockReasonLayout, GameObject> m_blockReasonLayout = new Dictionary<eBlockReasonLayout, GameObject>();

	private Action<int, Net.CardData>	m_OnClick_Info;
	private Action<Net.CardData>	m_OnClick_Activate;

	private bool					m_inited;

	public void InitOnce()
	{
		// m_inited keeps the listeners below from being added again when SetData is called on a
		// reused cell.
		if (m_inited)
			return;

		m_illust							= SoulzUnityExtention.FindChild<Image>(transform, "root/HeroIllust_root/HeroIllustration_image");
		m_classIcon							= SoulzUnityExtention.FindChild<Image>(transform, "root/Class_icon");
		m_grade								= SoulzUnityExtention.FindChild<Image>(transform, "root/TierSlot/HeroGrade_roman");
		m_trainCurrentNum					= SoulzUnityExtention.FindChild<Text>(transform, "root/Train/Current_num");
		m_blockReasonLayout.Clear();
		m_blockReasonLayout.Add(eBlockReasonLayout.Root,				transform.Find("root/BlockReason").gameObject);
		m_blockReasonLayout.Add(eBlockReasonLayout.FrameCover,			transform.Find("root/BlockReason/FrameCover").gameObject);
		m_blockReasonLayout.Add(eBlockReasonLayout.NotActivated,		transform.Find("root/BlockReason/NotActivated").gameObject);
		m_blockReasonLayout.Add(eBlockReasonLayout.NotActivatedGlow,	transform.Find("root/BlockReason/NotActivated/Glow").gameObject);
		m_blockReasonLayout.Add(eBlockReasonLayout.NotEnoughPieces,		transform.Find("root/BlockReason/NotSoul").gameObject);
		m_blockReasonLayout.Add(eBlockReasonLayout.NotEnoughUserGrade,	transform.Find("root/BlockReason/UserGrade").gameObject);
		m_blockReasonLayout.Add(eBlockReasonLayout.AlreadyTraining,		transform.Find("root/BlockReason/OnAltar").gameObject);
		m_activateButtonArea				= SoulzUnityExtention.FindChild<UISoulzButton>(transform, "root/BlockReason/NotActivated/Active_button/btnInfo");
		m_activateButtonArea.onClick.AddListener( OnClick_Activate );
		m_activatedHeroSoul					= SoulzUnityExtention.FindChild<Text>(transform, "root/BlockReason/NotActivated/HeroSoul/Current_num");
		m_activatedHeroSoul.text			= string.Empty;

		m_jobClassColorTargets.Clear();
		m_jobClassColorTargets.Add(SoulzUnityExtention.FindChild<Text>(transform, "root/Troop/Amout_num"));
		m_jobClassColorTargets.Add(SoulzUnityExtention.FindChild<Image>(transform, "root/UIInfo_button/Class_BG"));
		m_jobClassColorTargets.Add(SoulzUnityExtention.FindChild<Text>(transform, "root/Train/Current_num"));
		m_jobClassColorTargets.Add(SoulzUnityExtention.FindChild<Image>(transform, "root/Train/Icon"));
		m_jobClassColorTargets.Add(SoulzUnityExtention.FindChild<Image>(transform, "root/Troop/Icon"));

		m_selectMarking						= transform.Find("root/SelectMarking").gameObject;
		m_peiceCurrentNum					= SoulzUnityExtention.FindChild<Text>(transform, "root/HeroSoul/Current_num");

		m_redDot							= transform.Find("root/RedDot").gameObject;
		m_redDot.SetActive(false);
		m_tierSlot							= transform.Find("root/TierSlot").gameObject;
		m_tierSlot.SetActive(true);

		m_unitCount							= SoulzUnityExtention.FindChild<Text>(transform, "root/Troop/Amout_num");
		m_unitCount.text					= string.Empty;
		m_Union_icon							= SoulzUnityExtention.FindChild<Image>(transform, "root/UIInfo_button/Union_icon");
		m_Union_icon.sprite					= null;

		m_btnInfo							= SoulzUnityExtention.FindChild<UISoulzButton>(transform, "root/UIInfo_button/btnInfo");
		m_btnInfo.onClick.AddListener( OnClick_Info );

		m_inited = true;
	}

	public void SetData(
		int					_cardTid,
		Net.CardData			_cardData,
		Action<int, Net.CardData>	_OnClick_Info,
		Action<Net.CardData>	_OnClick_Activate )
	{
		InitOnce();

		m_cardTid			= _cardTid;
		m_cardData			= _cardData;
		m_OnClick_Info		= _OnClick_Info;
		m_OnClick_Activate	= _OnClick_Activate;

		// Both buttons are re-registered on every SetData, so the tutorial targets follow the tid
		// this cell now shows.
		TutorialManager.Instance.ResetTutorialButton( eTutBtnID_Arg0.UIPopup_HeroList_Collection_Cell, m_cardTid, m_btnInfo );
		TutorialManager.Instance.ResetTutorialButton( eTutBtnID_Arg0.UIPopup_HeroList_Collection_Cell, m_cardTid, eTutBtnID_Arg2.HeroActivate, m_activateButtonArea );

		UpdateUI();
	}

	private void UpdateUI()
	{
		// Without a table row for the tid, the cell keeps whatever it showed before.
		Card		cardTable	= Container<CardManager, Card, int>.GetData(m_cardTid);
		if (cardTable == null)
			return;

		// With null card data, the uid, piece and training counts stay 0 and the tier comes from
		// GetCardTierOrDefaultTier. An unowned hero therefore still gets a grade row and shows
		// zeros.
		ulong cardUID = 0;
		int cardTier = GameUtil.GetCardTierOrDefaultTier(m_cardData);
		int   pieceCnt		= 0;
		int   trainingCnt	= 0;
		if (m_cardData != null)
		{
			cardUID			= m_cardData.uid;
			pieceCnt		= m_cardData.piece_cnt;
			trainingCnt		= m_cardData.training_cnt;
		}

		// Activation is checked by uid and tid, with uid 0 when there is no card data.
		bool    activated		= GameUtil.IsActivateCard(cardUID, m_cardTid);

		eJobClass   jobClass;
		if (m_cardData != null)
			jobClass	= SoulzData.GetJobClass(m_cardData);
		else
			jobClass	= cardTable.GetJobClass();

		HeroGrade	heroGradeTable	= HeroGradeManager.GetData((int)cardTier);
		if (heroGradeTable == null)
			return;

		HeroTrainableResult result;
		GameUtil.CanTrainableCard(m_cardData, out result);
		// The red dot is cleared first. It is then set if training or tier-up is possible, or
		// otherwise if the Temple market has this card in stock.
		m_redDot.SetActive(false);
		if(result.state == eTrainableState.CanTierUp || result.state == eTrainableState.CanTrain)
		{
			m_redDot.SetActive(true);
		}
		else if (GameUtil.IsInStock(eMarketID.Temple, cardTable.ID))
		{
			m_redDot.SetActive(true);
		}
		m_illust.sprite			= GameUtil.GetHeroImageQuick(cardTable);
		// A hero that is not activated shows its illustration tinted black.
		if (activated == false)
			m_illust.color	= Color.black;
		else
			m_illust.color = Color.white;
		m_classIcon.sprite		= GameUtil.GetClassIcon(AtlasType.CardHeroQuick, jobClass);

		

		m_grade.sprite			= AssetBundleManager.Instance.GetSprite( AtlasType.CardHeroQuick, heroGradeTable.GradeIcon );
		m_trainCurrentNum.text	= Util.Format("{0}/{1}", trainingCnt, heroGradeTable.TrainTimes2Next); // 15 / 20
		m_peiceCurrentNum.text	= pieceCnt.ToString();

		Color jobClassColor	= TableUtil.GetJobClassColor(jobClass);
		m_jobClassColorTargets.ForEach(it => it.color = jobClassColor);

		int soldierNum	= SoulzData.GetSoldierNum(m_cardData);

		m_unitCount.text	= soldierNum.ToString();

		m_Union_icon.sprite	= GameUtil.GetUnionSprite((eUnion)cardTable.HeroCategory);

		// 활성화 펼치기 비용
		string format				= TableUtil.GetString(eStringID.CURRENCY_FORMAT);
		// Shows owned pieces against the activation cost, using the localized currency format
		// string.
		m_activatedHeroSoul.text	= Util.Format(format, pieceCnt, TableUtil.GetActivateHeroCost());

		// The grade slot is shown only for activated heroes.
		if (activated == true)
			m_tierSlot.SetActive(true);
		else
			m_tierSlot.SetActive(false);

		// 말풍선
		m_activateButtonArea.SetLayoutDisable();

		// The activate button was just set disabled, and every overlay part is hidden before the
		// cases below choose what to show.
		m_blockReasonLayout.ToList().ForEach(it => it.Value.SetActive(false));

		// There are three cases. An activatable hero gets the overlay with its glow and a normal
		// button. Any other non-activated hero gets the overlay without glow, and the button stays
		// disabled. An activated hero gets no overlay.
		if (GameUtil.CanActivateHero(cardUID, m_cardTid) == true )
		{
			m_activateButtonArea.SetLayoutNormal();
			m_blockReasonLayout[eBlockReasonLayout.Root].SetActive(true);
			m_blockReasonLayout[eBlockReasonLayout.FrameCover].SetActive(true);
			m_blockReasonLayout[eBlockReasonLayout.NotActivated].SetActive(true);
			m_blockReasonLayout[eBlockReasonLayout.NotActivatedGlow].SetActive(true);
		}
		else if (activated == false)
		{
			m_blockReasonLayout[eBlockReasonLayout.Root].SetActive(true);
			m_blockReasonLayout[eBlockReasonLayout.FrameCover].SetActive(true);
			m_blockReasonLayout[eBlockReasonLayout.NotActivated].SetActive(true);
		}
	}

	private void OnClick_Info()
	{
		// Passes both the tid and the card, so a listener can tell which hero was tapped even when
		// the card data is null.
		if (m_OnClick_Info != null)
			m_OnClick_Info(m_cardTid, m_cardData);
	}

	private void OnClick_Activate()
	{
		if (m_OnClick_Activate != null)
			m_OnClick_Activate(m_cardData);
	}

	public void SetSelect(bool _select)
	{
		// The null check allows calls before InitOnce has run.
		if(m_selectMarking != null)
			m_selectMarking.SetActive ( _select );
	}
}
