/*
 * Event page that lists every LevelUp table row in a scroller. InitOnce builds the scroller from a
 * template cell. ShowUI recomputes the claim ID and resets the row count, which drives SetCellView
 * for each visible row.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using TBL;
using TBL.EventTable;


public class UIEvent_LevelUp : UIEventPageBase {
	private SoulzScrollerController m_scroler;
	private bool is_inited;

	public UIEvent_LevelUp() {
	}
	public override void InitOnce() {
		if (is_inited) {
			return;
		}

		UICell_LvUpReward _cell = SoulzFactory.Instance.CreateUICell_LvUpReward(this.transform);

		m_scroler = transform.Find("Contents").gameObject.AddComponent<SoulzScrollerController>();
		// The template cell's minimum width is passed as the cell size.
		m_scroler.Set(0
			, (int)_cell.GetComponent<LayoutElement>().minWidth
			, _cell.gameObject
			, SetCellView
		);

		is_inited = true;
	}

	private int m_claimID = 1;
	public override void ShowUI() {
		InitOnce();

		base.ShowUI();

		//? 클레임 ID 좀 찾아줍시다..
		m_claimID = 1;
		// The claim ID is one past the row whose RequiredLV equals the user's event_reward_level,
		// so matching a row with ID 3 gives 4; with no match it stays 1.
		LevelUp _lvup_data = LevelUpManager.list.Find(x => x.RequiredLV == SoulzData.mainData.t_user.event_reward_level);
		if (_lvup_data != null) {
			m_claimID = _lvup_data.ID + 1;
		}

		m_scroler.SetCount(LevelUpManager.list.Count);
	}

	public override void HideUI() {
		base.HideUI();
	}

	private static Predicate<TBL.EventTable.LevelUp> s_levelUpFinder;

	/// <summary>
	/// 데이터를 이용해서 갱신해준다.
	/// </summary>
	private void SetCellView(GameObject _Go, int _dataIndex) {
		if (_Go == null) {
			return;
		}

		if(LevelUpManager.list.Count <= _dataIndex) {
			_Go.SetActive(false);
			return;
		}

		_Go.SetActive(true);

		var _cell = _Go.GetComponent<UICell_LvUpReward>();
		_cell.SetData(_dataIndex, m_claimID);
	}
}
