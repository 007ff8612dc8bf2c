/*
 * Lists the player's heroes of the selected union that GameUtil.ChangeableJobClassCard accepts,
 * sorted by the current sort type, and reports the uid of the picked hero to the caller's
 * OnResult_Delegate. InitOnce builds the scroller, title bar, union tabs and sort buttons once.
 * ShowUI stores the callback, clears the selection, resets sorting and rebuilds the list through
 * UpdateUI. Tab and sort clicks change m_unionTab or m_heroSortType and rebuild, while SetCellView
 * fills each visible cell from m_scrollDataList by index. Every close goes through HideProcess,
 * which passes either the picked uid or 0.
 */
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

using static Net;
using TBL.StringTable;

/// <summary>
/// 영웅 교체 명단. 현재 가지고 있는 영웅 중 전직이 가능한 것만 떠야 한다.
/// </summary>
public class UIPopUp_HeroList_Changer : UIPopupBase
{
	#region Member Variables

	/// <summary>
	/// This value is kept between openings, because ShowUI only replaces None with All. A reopened
	/// list therefore shows the last chosen union tab.
	/// </summary>
	private eUnion m_unionTab = eUnion.None;

	/// <summary>
	/// Holds the uid of the highlighted cell. A value of 0 means nothing is picked, and 0 is what
	/// the callback receives on exit.
	/// </summary>
	private ulong m_lastSelectUid;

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
		var _Cell = SoulzFactory.Instance.Create_UICell_HeroChange(transform);
		_Cell.gameObject.SetActive(false);
		// The template cell is deactivated so that only the scroller's own cells show. SetCellView
		// is the callback that fills each of them.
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

	public static void ShowUIHelper(OnResult_Delegate _OnResult_Event)
	{
		UIManager.Instance.ShowUI_N<UIPopUp_HeroList_Changer>(_OnResult_Event);
	}

	public override void ShowUI(params object[] _params)
	{
		InitOnce();

		base.ShowUI(_params);

		m_OnResult_Event = (OnResult_Delegate)_params[0];

		m_lastSelectUid = 0;

		if (m_unionTab == eUnion.None)
		{
			m_unionTab = eUnion.All;
		}
		
		m_unionSelector.SetLayout(m_unionTab);


		// Each opening restarts sorting from the job-class button, whatever sort the previous
		// opening left.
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
			eChangeableJobClassCardResult eResult;
			// Only cards that ChangeableJobClassCard approves get a wrapper. The list is rebuilt
			// from scratch on every call.
			if (GameUtil.ChangeableJobClassCard(_CardData, out eResult) == false)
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
		// The sorted result replaces the contents of the same list object that SetCellView reads,
		// and SetCount then hands the new length to the scroller.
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

		// An index at or past the list count leaves the cell active and renamed, but without new
		// data.
		if (m_scrollDataList.Count <= _dataIndex)
		{
			return;
		}

		HeroCardDataWrapper _dataWrapper = m_scrollDataList[_dataIndex];
		Net.CardData _CardData = _dataWrapper.m_data;
		
		UICell_HeroChange _cellChange = _Go.GetComponent<UICell_HeroChange>();
		if (_cellChange != null)
		{
			_cellChange.SetData(_CardData, OnClick_Info, OnClick_Pick);
			// Highlights the cell whose uid matches the last Info or Pick click.
			_cellChange.SetSelect(m_lastSelectUid == _CardData.uid);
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
		// Passes the current sort type together with the pressed button, so that ToggleSortType
		// can derive the next type from both.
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

		// Redraws the visible cells so the highlight moves to this card before the info popup
		// opens. This list stays open.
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
		// HideUISelf is called before the callback, so any UI the callback opens comes after this
		// list's hide.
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
