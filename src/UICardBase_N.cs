/*
 * Base card widget. Every SetData overload leads to the tid-and-data form, which stores the table
 * row and then runs InitOnce, SetUI and UpdateUI in that order, so subclass overrides run after
 * the child lookups. m_baseData can be null when a card is shown from table data only; cost and
 * job-class queries then fall back to the table row. A click invokes up to three optional
 * callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TBL;

public class UICardBase_N : MonoBehaviour
{
	[SerializeField]
	protected TBL.DataTable.Card m_tblData;
	[SerializeField]
	protected Net.CardData m_baseData;
	protected int m_tid;

	public GameObject m_CostAvailable;
	public GameObject m_inDeckCover;
	public GameObject m_deactiveCover;

	protected Text m_costCount;
	protected Image m_titleBG;

	protected Image m_botBG;

	public Action<int, Net.CardData> m_clickData = null;
	public Action<UICardBase_N> m_clickThis = null;
	public Action m_clickAction = null;

	public GameObject m_root;
	UISoulzButton m_btnSelect;

	protected bool m_init;

	public virtual CardCategory GetCardCategory() { return CardCategory.None; }

	public void SetData(Net.CardData _cardData)
	{
		SetData(_cardData.tid, _cardData);
	}

	public void SetData(int _tid)
	{
		Net.CardData data = SoulzData.FindCard(_tid);
		SetData(_tid, data);
	}

	public void SetData(int _tid, Net.CardData _cardData)
	{
		m_tid = _tid;
		m_baseData = _cardData;
		// TryGetValue leaves m_tblData null for an unknown tid, and SetUI then returns early.
		TBL.DataTable.CardManager.map.TryGetValue(m_tid, out m_tblData);

		InitOnce();

		SetUI();

		UpdateUI();
	}

	protected virtual void InitOnce()
	{
		// Subclasses call this after their own m_init check. Only this base sets m_init, at its
		// end, so one flag covers both levels.
		if (m_init) { return; }

		m_root = transform.Find("root").gameObject;

		m_CostAvailable = transform.Find("root/CostAvailable").gameObject;
		m_CostAvailable.SetActive(false);

		m_deactiveCover = transform.Find("root/FrameCover").gameObject;
		m_inDeckCover = transform.Find("root/InDeck").gameObject;

		// The info button and bottom background are optional in the prefab; the select button,
		// cost text and frame are looked up without a check.
		Transform infoBtn = transform.Find("root/btn_Info");
		if (infoBtn != null)
		{
			infoBtn.GetComponent<UISoulzButton>().onClick.AddListener(OnClick_Info);
		}
		
		m_btnSelect = transform.FindChild<UISoulzButton>("root/btn_Select");
		m_btnSelect.onClick.AddListener(OnClick_Card);

		m_costCount = transform.FindChild<Text>("root/Cost_num");
		m_titleBG = transform.FindChild<Image>("root/Frame");
		Transform trBotBG = transform.Find("root/BotBGColor");
		if (trBotBG)
		{
			m_botBG = trBotBG.GetComponent<Image>();
		}

		m_deactiveCover.SetActive(false);
		m_inDeckCover.SetActive(false);

		m_init = true;
	}

	public virtual void	SetUI()
	{
		if (m_tblData == null) { return; }

		m_costCount.text = m_tblData.Cost.ToString();
	}

	public virtual void	UpdateUI() {}

	public bool	IsCostActive(int _cost)
	{
		// Affordable when the cost does not exceed the amount: cost 3 passes against 3 and fails
		// against 2.
		return GetCost() <= _cost;
	}

	public virtual int GetCost()
	{
		if (m_tblData != null)
		{
			return m_tblData.Cost;
		}

		// Without a table row the cost is 0, which passes IsCostActive for any non-negative
		// amount.
		return 0;
	}

	public void	SetUseActive(int _cost)
	{
		SetUseActive(IsUseActive(_cost));
	}

	public void	SetUseActive(bool _active)
	{
		if (m_CostAvailable != null)
		{
			m_CostAvailable.SetActive(_active);
		}
	}
	
	/// <summary>
	/// Magic cards need a target on the board; every other category needs a place to summon.
	/// Neither board check runs unless the cost is met.
	/// </summary>
	public virtual	bool IsUseActive(int _cost)
	{
		if (IsCostActive(_cost))
		{
			CardCategory category = GetCardCategory();
			if (category == CardCategory.Magic)
			{
				return BoardManager.Instance.HasCardTaget(m_baseData);
			}
			else
			{
				return BoardManager.Instance.HasCardSummon(m_baseData);
			}
		}

		return false;
	}

	public	void	OnClick_Info()
	{
		UIPopUp_CardInfo.ShowUIHelper(UIPopUp_CardInfo.eOpenType.DeckPanel, m_tid, m_baseData);
	}

	public	void	OnClick_Card()
	{
		// Callbacks run in a fixed order: the plain action, then tid and data, then this widget.
		// Any of them may be null.
		if (m_clickAction != null)
		{
			m_clickAction();
		}
		if (m_clickData != null)
		{
			m_clickData(m_tid, m_baseData);
		}
		if (m_clickThis != null)
		{
			m_clickThis(this);
		}
	}

	public Net.CardData GetCardData()
	{
		return m_baseData;
	}

	public eJobClass GetJobClass()
	{
		eJobClass category = eJobClass.None;

		// With card data, the job class comes from that data. Otherwise it comes from the table:
		// heroes use the row named by their CardType, other tids use their own row.
		if (m_baseData != null)
		{
			category = SoulzData.GetJobClass(m_baseData);
		}
		else
		{
			TBL.DataTable.Card	data = null;
			if (DefineValue.IsHero(m_tid))
			{
				data = TBL.DataTable.CardManager.GetData(m_tblData.CardType);
			}
			else
			{
				data = TBL.DataTable.CardManager.GetData(m_tid);
			}

			category = data.GetJobClass();
		}

		return category;
	}

	//보드카드 점검
	public virtual bool PointInRect(Camera uicam, Vector2 screen_point)
	{
		return RectTransformUtility.RectangleContainsScreenPoint(gameObject.GetRectTransform(), screen_point, uicam);
	}

	public void	VisibleActive(bool _active)
	{
		m_root.SetActive(_active);
	}

	public UISoulzButton GetSelectButton()
	{
		return m_btnSelect;
	}
}
