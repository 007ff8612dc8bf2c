/*
 * Fills one selectable hero card cell in a promotion list, showing the illustration, class icon,
 * job-class colors, grade icon, training progress and piece count. SetData runs InitOnce, which
 * caches children and wires the info and tier buttons once. It then stores the card and callbacks
 * and redraws. A card that is already training gets an overlay, and the same check in OnClick_Pick
 * keeps the pick callback from firing for it.
 */
using TBL.DataTable;
using static Net;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICell_HeroPromote : MonoBehaviour
{
	private Net.CardData m_cardData;

	private Action<Net.CardData> m_OnClick_Info;
	private Action<Net.CardData> m_OnClick_Pick;

	private GameObject				m_SelectMarking;

	private Image					m_illust;

	private Image					m_classIcon;

	private Image					m_HeroGrade_roman;
	private Text					m_trainCurrentNum;
	private Text					m_peiceCurrentNum;

	private List<UnityEngine.UI.Graphic>	m_jobClassColorTargets = new List<UnityEngine.UI.Graphic>();

	/// <summary>
	/// LowHeroGrade has no entry here, so only the other six keys can be indexed.
	/// </summary>
	private Dictionary<eBlockReason, GameObject> m_BlockReasonDic = new Dictionary<eBlockReason, GameObject>();

	private bool m_inited;

	public void InitOnce()
	{
		// Repeated calls return at once, so the listeners are added only on the first call.
		if (m_inited)
			return;

		// btnInfo
		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "root/UIInfo_button/btnInfo").onClick.AddListener( OnClick_Info );

		// btnPick
		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "root/Tier_button/btnInfo").onClick.AddListener( OnClick_Pick );

		// The selection marker starts off; SetSelect turns it on for the chosen cell.
		m_SelectMarking = SoulzUnityExtention.FindChild<Transform>(transform, "root/SelectMarking").gameObject;
		m_SelectMarking.SetActive(false);

		m_illust = SoulzUnityExtention.FindChild<Image>(transform, "root/HeroIllust_root/HeroIllustration_image");

		m_classIcon = SoulzUnityExtention.FindChild<Image>(transform, "root/Class_icon");

		m_HeroGrade_roman = SoulzUnityExtention.FindChild<Image>(transform, "root/TierSlot/HeroGrade_roman");
		m_trainCurrentNum = SoulzUnityExtention.FindChild<Text>(transform, "root/Train/Current_num");

		m_peiceCurrentNum = SoulzUnityExtention.FindChild<Text>(transform, "root/HeroSoul/Current_num");

		m_jobClassColorTargets.Clear();
		m_jobClassColorTargets.Add(SoulzUnityExtention.FindChild<Text>(transform, "root/Troop/Amout_num"));
		m_jobClassColorTargets.Add(SoulzUnityExtention.FindChild<Image>(transform, "root/UIInfo_button/Class_BG"));
		m_jobClassColorTargets.Add(SoulzUnityExtention.FindChild<Text>(transform, "root/Train/Current_num"));
		m_jobClassColorTargets.Add(SoulzUnityExtention.FindChild<Image>(transform, "root/Train/Icon"));
		m_jobClassColorTargets.Add(SoulzUnityExtention.FindChild<Image>(transform, "root/Troop/Icon"));

		m_BlockReasonDic.Clear();
		m_BlockReasonDic.Add(eBlockReason.Root,			transform.Find("root/BlockReason").gameObject);
		m_BlockReasonDic.Add(eBlockReason.FrameCover,	transform.Find("root/BlockReason/FrameCover").gameObject);
		m_BlockReasonDic.Add(eBlockReason.NotActivated, transform.Find("root/BlockReason/NotActivated").gameObject);
		m_BlockReasonDic.Add(eBlockReason.LowSoul,		transform.Find("root/BlockReason/NotSoul").gameObject);
		m_BlockReasonDic.Add(eBlockReason.OnAltar,		transform.Find("root/BlockReason/OnAltar").gameObject);
		m_BlockReasonDic.Add(eBlockReason.LowUserGrade, transform.Find("root/BlockReason/UserGrade").gameObject);
		// Hidden at start; UpdateUI shows it only for cards that are already training.
		m_BlockReasonDic[eBlockReason.Root].SetActive(false);

		m_inited = true;
	}

	public void SetData( Net.CardData _cardData, Action<Net.CardData> _OnClick_Info, Action<Net.CardData> _OnClick_Pick )
	{
		InitOnce();

		m_cardData			= _cardData;
		m_OnClick_Info		= _OnClick_Info;
		m_OnClick_Pick		= _OnClick_Pick;
		UpdateUI();
	}

	private enum eBlockReason
	{
		Root,
		FrameCover,
		LowHeroGrade,
		NotActivated,
		LowSoul,
		OnAltar,
		LowUserGrade,
	}

	private void UpdateUI()
	{
		// Leaves the cell unchanged when the card, its table row or its grade row is missing.
		if (m_cardData == null)
			return;

		Card		cardTable		= CardManager.GetData(m_cardData.tid);
		if (cardTable == null)
			return;

		HeroGrade	heroGradeTable	= HeroGradeManager.GetData(m_cardData.tier);
		if (heroGradeTable == null)
			return;

		eJobClass jobClass	= eJobClass.None;

		if (m_cardData != null)
			jobClass	= SoulzData.GetJobClass(m_cardData);
		else
			jobClass	= cardTable.GetJobClass();

		// 영웅 일러스트
		m_illust.sprite		= GameUtil.GetHeroImageQuick(cardTable);

		// The class icon and the color below both come from the job class derived from the card
		// data.
		m_classIcon.sprite	= GameUtil.GetClassIcon(AtlasType.CardHeroQuick, jobClass);

		Color jobClassColor	= TableUtil.GetJobClassColor(jobClass);
		m_jobClassColorTargets.ForEach(it => it.color = jobClassColor);

		m_HeroGrade_roman.sprite	= AssetBundleManager.Instance.GetSprite(AtlasType.CardHeroQuick, heroGradeTable.GradeIcon);
		m_trainCurrentNum.text	= Util.Format("{0}/{1}", m_cardData.training_cnt, heroGradeTable.TrainTimes2Next ); //72/100
		m_peiceCurrentNum.text	= m_cardData.piece_cnt.ToString(); //215

		// 말풍선
		m_BlockReasonDic.ToList().ForEach(it => it.Value.SetActive(false));

		// All overlay parts were hidden just above, so a reused cell does not keep an earlier
		// card's overlay.
		HeroTrainableResult result;
		GameUtil.CanTrainableCard(m_cardData, out result);
		// Only AlreadyTraining shows the Root, FrameCover and OnAltar parts; any other trainable
		// state leaves the overlay off.
		if (result.state == eTrainableState.AlreadyTraining)
		{
			m_BlockReasonDic[eBlockReason.Root].SetActive(true);
			m_BlockReasonDic[eBlockReason.FrameCover].SetActive(true);
			m_BlockReasonDic[eBlockReason.OnAltar].SetActive(true);
		}
	}

	public void SetSelect(bool _select)
	{
		// Needs InitOnce to have run, since the marker is cached there.
		m_SelectMarking.SetActive ( _select );
	}

	private void OnClick_Info()
	{
		// Nothing happens without a callback.
		if (m_OnClick_Info != null)
			m_OnClick_Info(m_cardData);
	}

	private void OnClick_Pick()
	{
		// Recomputes the trainable state at click time instead of reading the overlay, so a card
		// that is already training is never passed to the pick callback.
		HeroTrainableResult result;
		GameUtil.CanTrainableCard(m_cardData, out result);
		if (result.state == eTrainableState.AlreadyTraining)
			return;

		if (m_OnClick_Pick != null)
			m_OnClick_Pick(m_cardData);
	}
}
