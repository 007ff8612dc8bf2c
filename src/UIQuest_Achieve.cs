/*
 * Shows the achievement quests of one category. RefreshUI filters the quest list and gives the
 * scroller the row count; the scroller then calls SetCellView to bind each row. Single rewards and
 * claim-all both rebuild the list when the server call finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TBL;
using TBL.DataTable;
using TBL.StringTable;

public class UIQuest_Achieve : UIQuest_AchieveBase
{
	private bool is_inited = false;
	/// <summary>
	/// Filter set by ShowUI; All keeps the full list as returned by SoulzData.
	/// </summary>
	private eQuestCategory m_AchieveCategory = eQuestCategory.All;
	private List<Net.QuestData> m_quests;

	public void InitOnce()
	{
		if(is_inited) return;
		is_inited = true;

		InitOnce(this.SetCellView, this.OnClick_ClaimAll);
	}
	
	public void ShowUI(eQuestCategory _cat)
	{
		m_AchieveCategory = _cat;
		RefreshUI();		
	}
	
	public void RefreshUI()
	{
		var list = SoulzData.GetAchieveQuestList();
		if(m_AchieveCategory == eQuestCategory.All)
		{
			m_quests = list;
		}
		else
		{
			// Compares each quest's table QuestCategory with the enum's integer value.
			m_quests = list.FindAll(x => TBL.Container<TBL.DataTable.QuestManager,TBL.DataTable.Quest, int>.GetData(x.tid).QuestCategory == (int)m_AchieveCategory);
		}		
		
		m_scroler.SetCount(m_quests.Count);		
	}
	
	private void SetCellView(GameObject _Go, int _dataIndex)
	{
		if(_Go == null)
		{
			return;
		}
		// Rows past the end of the filtered list are hidden rather than bound.
		if(m_quests.Count <= _dataIndex)
		{
			_Go.SetActive(false);
			return;
		}
		
		_Go.SetActive(true);
		
		var cell = _Go.GetComponent<UIQuest_AchieveCell>();
		cell.SetData(m_quests[_dataIndex]);
		// The reward handler is set again on every bind, so a reused row always reports to this
		// list.
		cell.onClick_Reward = OnClick_Reward;
	}
	
	private void OnClick_Reward(Net.QuestData qd)
	{
		Net.Instance.RewardQuestReq(qd.tid, () =>
		                            {
			RefreshUI();
		});
	}
	
	private void OnClick_ClaimAll()
	{
		ClaimAll(m_quests, () => {
			RefreshUI();
		});
	}
}
