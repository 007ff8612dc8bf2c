/*
 * Lists the player's heroes of the chosen union whose tier equals the tier passed to ShowUIHelper,
 * sorted by the current sort type, and hands the picked hero's uid to the caller's
 * OnResult_Delegate. InitOnce wires the scroller, title bar, union tabs and sort buttons once.
 * ShowUI reads the tier and the callback, clears the pick, resets sorting and rebuilds through
 * UpdateUI. Union and sort clicks rebuild the list, and every exit path ends in HideProcess with a
 * uid or with 0.
 */
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

using static Net;
using TBL.StringTable;

/// <summary>
/// 영웅 승급 명단.
/// </summary>
public class UIPopUp_HeroList_Promote : UIPopupBase
{
	#region Member Variables

	/// <summary>
	/// This value survives between openings, so the last chosen union tab is shown again. It is
	/// None only until the first ShowUI.
	/// </summary>
	private eUnion m_unionTab = eUnion.None;

	/// <summary>
	/// Holds the uid of the highlighted cell. A value of 0 means no pick, and the callback receives
	/// 0 on Exit or Escape.
	/// </summary>
	private ulong m_lastSelectUid;

	/// <summary>
	/// Holds the tier a card must have to be listed, read from params[0] on each opening. For
	/// example, a tier of 3 lets only cards with tier 3 through UpdateUI.
	/// </summary>
	private int m_selectTier;

	private SoulzScrollerController m_scroller;	// 스크롤
	private const int CELL_SIZE = 120;	// 스크롤 셀 크기

	private OnResult_Delegate m_OnResult_Event;

	#region Component UI

	private UIPart_HeroUnionSelector m_unionSelector;
	private UIPart_HeroSorting m_heroSortingComponent;

	#endregion Component UI

	private bool m_inited;

	[SerializeField]
	private List<HeroCardDataWrapper> m_scrollDataList = new List<HeroCardDataWrapper>();

	private eHeroSortType m_heroSortType = eHeroSortType.HeroPieces_Ascending;

	#endregion Member Variables


	#region Unity Callback

	public override void InitOnce()
	{
		if (m_inited == true)
		{
			return;
		}

		//  Hero
		var tableView = transform.FindChild<EnhancedScroller>("MidSection/HeroSelect/HeroList");

		m_scroller = tableView.gameObject.AddComponent<SoulzScrollerController>();
		var _Cell = SoulzFactory.Instance.Create_UICell_HeroPromote(transform);
		_Cell.gameObject.SetActive(false);
		// The template cell stays hidden, and the scroller fills its own copies through
		// SetCellView.
		m_scroller.Set(0, CELL_SIZE, _Cell.gameObject, SetCellView);


		// TitleTop
		CreateTitleTop().InitOnce(OnClick_Exit, OnClick_Exit, PopUp_SoulCashPanel, PopUp_HelpPanel);
		
		
		// Hero Union Tab
		var unionSelectRoot = transform.FindChild<Transform>("MidSection/HeroSelect/UIPart_HeroUnionSelector");
		m_unionSelector = SoulzFactory.Instance.Create_UIPart_HeroUnionSelector(unionSelectRoot);
		m_unionSelector.InitOnce(OnClick_UnionTab);


		// Hero Sorting
		var sortingRoot = transform.FindChild<Transform>("MidSection/UIPart_HeroSorting");
		m_heroSortingComponent = SoulzFactory.Instance.Create_UIPart_HeroSorting(sortingRoot);
		m_heroSortingComponent.InitOnce(OnClick_HeroSortButton);

		m_inited = true;
	}

	#endregion Unity Callback


	#region Public Function

	public static void ShowUIHelper(int _tier, OnResult_Delegate _OnResult_Event)
	{
		UIManager.Instance.ShowUI_N<UIPopUp_HeroList_Promote>(_tier, _OnResult_Event);
	}

	public override void ShowUI(params object[] _params)
	{
		InitOnce();

		base.ShowUI(_params);

		m_selectTier = (int)_params[0];
		m_OnResult_Event = (OnResult_Delegate)_params[1];

		m_lastSelectUid = 0;

		if (m_unionTab == eUnion.None)
		{
			m_unionTab = eUnion.All;
		}
		
		m_unionSelector.SetLayout(m_unionTab);


		// Sorting is reset to the job-class button on every opening, whatever the last sort was.
		SetSortUI(eHeroSortType.JobClass_Archer, eHeroSortButton.JobClass);

		UpdateUI();
	}

	public override void ManagedRefresh()
	{
		base.ManagedRefresh();

		UpdateUI();
	}
	#endregion Public Function


	#region Private Function

	private void UpdateUI()
	{
		m_TitleTopPanel.SetData(eTitleMenuID.HeroCollection);


		m_scrollDataList.Clear();
		List<Net.CardData> CardData = SoulzData.GetActivatedUnionCards(m_unionTab);

		foreach (Net.CardData _CardData in CardData.Iter())
		{
			// Cards of any other tier are skipped. If none match, SetCount receives 0 and the list
			// is empty.
			if (m_selectTier != _CardData.tier)
			{
				continue;
			}

			HeroCardDataWrapper _dataWrapper = new HeroCardDataWrapper();

			_dataWrapper.tid = _CardData.tid;
			_dataWrapper.m_data = _CardData;

			m_scrollDataList.Add(_dataWrapper);
		}


		/// 정렬 (기본 정렬)
		var sortList = GameUtil.SortHeroCardData(m_heroSortType, m_scrollDataList);
		// Refills the same list object that SetCellView indexes into, now in sorted order.
		m_scrollDataList.Clear();
		m_scrollDataList.AddRange(sortList);

		m_scroller.SetCount(m_scrollDataList.Count);
	}
	private void SetCellView(GameObject _Go, int _dataIndex)
	{
		if (_Go == null)
		{
			return;
		}

		_Go.SetActive(true);
		_Go.name = _dataIndex.ToString();

		// An index past the data leaves the cell shown and renamed, with no new data.
		if (m_scrollDataList.Count <= _dataIndex)
		{
			return;
		}

		HeroCardDataWrapper _dataWrapper = m_scrollDataList[_dataIndex];
		Net.CardData _CardData = _dataWrapper.m_data;
		
		UICell_HeroPromote _cell = _Go.GetComponent<UICell_HeroPromote>();
		if (_cell != null)
		{
			_cell.SetData(_CardData, OnClick_Info, OnClick_Pick);
			// Marks the cell as selected when it holds the card last clicked for Info or Pick.
			_cell.SetSelect(m_lastSelectUid == _CardData.uid);
		}
	}


	#region Component Function

	private void OnClick_UnionTab(eUnion _union_tab)
	{
		m_unionTab = _union_tab;
		
		UpdateUI();
	}

	private void OnClick_HeroSortButton(eHeroSortButton _sort_btn)
	{
		// The current type and the pressed button together decide the next sort type.
		SetSortUI(m_heroSortType, _sort_btn);

		UpdateUI();
	}

	private void SetSortUI(eHeroSortType _sort_type, eHeroSortButton _sort_btn)
	{
		eHeroSortType newSortType = UIPart_HeroSorting.ToggleSortType(_sort_type, _sort_btn);
		m_heroSortType = newSortType;

		m_heroSortingComponent.SetLayout(newSortType, _sort_btn);
	}

	#endregion Component Function

	private void OnClick_Info(Net.CardData _cardData)
	{
		if (_cardData == null)
		{
			return;
		}

		m_lastSelectUid = _cardData.uid;

		// Redraws the visible cells so the selection mark follows this card, then opens the info
		// popup on top of this list.
		m_scroller.RefreshActiveCellViews();

		UIPopUp_CardInfo.ShowUIHelper(UIPopUp_CardInfo.eOpenType.HeroCollection, _cardData.tid, _cardData);
	}

	private void OnClick_Pick(Net.CardData _cardData)
	{
		if (_cardData == null)
		{
			return;
		}

		// 현재 열려 있는 팝업을 닫는다.
		
		m_lastSelectUid = _cardData.uid;

		// Picking closes the list and returns this card's uid.
		HideProcess(m_lastSelectUid);
	}

	public override void OnEscapeKeyPress()
	{
		HideProcess(0);
	}

	private void OnClick_Exit()
	{
		HideProcess(0);
	}

	/// <summary>
	/// 현재 UI를 닫는다.
	/// </summary>
	private void HideProcess(ulong _lastSelectUid)
	{
		// The hide is requested before the callback runs.
		HideUISelf();

		if (m_OnResult_Event != null)
		{
			m_OnResult_Event(_lastSelectUid);
		}
	}

	#endregion Private Function


	#region Inner class, struct, emun

	public delegate void OnResult_Delegate(ulong _card_uid);

	#endregion Inner class, struct, emun
}
