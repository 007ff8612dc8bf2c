/*
 * Fills one selectable hero card cell in a job-class change list. SetData runs InitOnce first,
 * which caches child references and wires both buttons once. It then stores the card and two click
 * callbacks, so a cell can be reused by calling SetData again. UpdateUI draws the illustration,
 * troop count, job-class colors, class and grade icons, and a blocking overlay. The buttons hand
 * the stored card back through the callbacks, and SetSelect toggles the selection marker.
 */
using TBL.DataTable;
using static Net;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICell_HeroChange : MonoBehaviour
{
	private Net.CardData m_cardData;

	private Action<Net.CardData> m_OnClick_Info;
	private Action<Net.CardData> m_OnClick_Pick;

	private GameObject				m_SelectMarking;

	private Image					m_illust;

	private Image					m_troop_ColorBG;
	private Image					m_troop_Icon;
	private Text					m_troop_Amout_num;

	private Image					m_troop_Class_icon;
	private Image					m_HeroGrade_roman;

	/// <summary>
	/// Maps each overlay part to its child object; Root is the parent whose active state shows or
	/// hides the whole overlay.
	/// </summary>
	private Dictionary<eBlockReason, GameObject> m_BlockReasonDic = new Dictionary<eBlockReason, GameObject>();

	private bool m_inited;

	/// <summary>
	/// Guarded by m_inited so that repeated calls from SetData do not add the click listeners a
	/// second time.
	/// </summary>
	public void InitOnce()
	{
		if (m_inited)
			return;

		// btnInfo
		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "root/UIInfo_button/btnInfo").onClick.AddListener( OnClick_Info );

		// btnPick
		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "root/Change_button/btnInfo").onClick.AddListener( OnClick_Pick );

		m_SelectMarking		= SoulzUnityExtention.FindChild<Transform>(transform, "root/SelectMarking").gameObject;
		m_SelectMarking.SetActive(false);

		m_illust					= SoulzUnityExtention.FindChild<Image>(transform, "root/HeroIllust_root/HeroIllustration_image");

		m_troop_ColorBG				= SoulzUnityExtention.FindChild<Image>(transform, "root/ColorBG");
		m_troop_Icon				= SoulzUnityExtention.FindChild<Image>(transform, "root/Troop/Icon");
		m_troop_Amout_num			= SoulzUnityExtention.FindChild<Text>(transform, "root/Troop/Amout_num");
		m_troop_Amout_num.text		= string.Empty;
		m_troop_Class_icon			= SoulzUnityExtention.FindChild<Image>(transform, "root/Class_icon");
		m_HeroGrade_roman			= SoulzUnityExtention.FindChild<Image>(transform, "root/TierSlot/HeroGrade_roman");

		m_BlockReasonDic.Clear();
		m_BlockReasonDic.Add(eBlockReason.Root,			transform.Find("root/BlockReason").gameObject);
		m_BlockReasonDic.Add(eBlockReason.FrameCover,	transform.Find("root/BlockReason/FrameCover").gameObject);
		m_BlockReasonDic.Add(eBlockReason.LowHeroGrade, transform.Find("root/BlockReason/HeroGrade").gameObject);
		m_BlockReasonDic.Add(eBlockReason.NotActivated, transform.Find("root/BlockReason/NotActivated").gameObject);
		m_BlockReasonDic.Add(eBlockReason.LowSoul,		transform.Find("root/BlockReason/NotSoul").gameObject);
		m_BlockReasonDic.Add(eBlockReason.OnAltar,		transform.Find("root/BlockReason/OnAltar").gameObject);
		m_BlockReasonDic.Add(eBlockReason.LowUserGrade, transform.Find("root/BlockReason/UserGrade").gameObject);
		// The overlay starts hidden until UpdateUI finds a blocking reason.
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

	/// <summary>
	/// Leaves the cell unchanged when there is no card, no table row for its tid, or no grade row
	/// for its tier.
	/// </summary>
	private void UpdateUI()
	{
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

		Card baseCardTable = CardManager.GetData(m_cardData.base_id);
		// The troop count comes from the base card's soldier number, scaled by tier and training
		// count through CalTrainHP.
		int hpSoldier		= GameUtil.CalTrainHP(baseCardTable.SoldierNum, m_cardData.tier, m_cardData.training_cnt);
		m_troop_Amout_num.text = hpSoldier.ToString();

		Color JobClassColor	= TableUtil.GetJobClassColor(jobClass);
		m_troop_ColorBG.color = JobClassColor;
		m_troop_Icon.color	= JobClassColor;
		m_troop_Amout_num.color = JobClassColor;

		// 클래스 아이콘
		m_troop_Class_icon.sprite = GameUtil.GetClassIcon(AtlasType.CardHeroQuick, jobClass);

		// 영웅 등급 아이콘
		m_HeroGrade_roman.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.CardHeroQuick, heroGradeTable.GradeIcon);

		// 말풍선
		m_BlockReasonDic.ToList().ForEach(it => it.Value.SetActive(false));

		// All overlay parts were hidden just above, so a reused cell drops an earlier card's
		// reason. Only a LowHeroGrade result turns the Root, FrameCover and HeroGrade parts back
		// on.
		eChangeableJobClassCardResult result;
		GameUtil.ChangeableJobClassCard(m_cardData, out result);
		if (result == eChangeableJobClassCardResult.LowHeroGrade)
		{
			m_BlockReasonDic[eBlockReason.Root].SetActive(true);
			m_BlockReasonDic[eBlockReason.FrameCover].SetActive(true);
			m_BlockReasonDic[eBlockReason.LowHeroGrade].SetActive(true);
		}
	}

	public void SetSelect(bool _select)
	{
		// Needs InitOnce to have run, since the marker reference is set there.
		m_SelectMarking.SetActive ( _select );
	}

	private void OnClick_Info()
	{
		// A click before SetData, or with a null callback, does nothing.
		if (m_OnClick_Info != null)
			m_OnClick_Info(m_cardData);
	}

	private void OnClick_Pick()
	{
		if (m_OnClick_Pick != null)
			m_OnClick_Pick(m_cardData);
	}
}
