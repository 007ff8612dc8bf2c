/*
 * Lists the daily quests. RefreshUI sets the title and time texts, sorts the daily quests through
 * SoulzData and gives the scroller the row count. SetCellView then binds each row, and rewards or
 * claim-all reload the list when the server answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TBL;
using TBL.DataTable;
using TBL.StringTable;


public class UIQuest_AchieveDaily : UIQuest_AchieveBase
{
	/// <summary>
	/// Sorted quests; row indexes from the scroller point into this list.
	/// </summary>
	[SerializeField] List<Net.QuestData> m_quests;
	
	private Text m_titleText;
	private Text m_leftTimeText;
	
	private bool m_inited = false;
	public void InitOnce()
	{
		if(m_inited) return;
		m_inited = true;

		InitOnce(this.SetCellView, this.OnClick_ClaimAll);

		m_titleText = transform.FindChild<Text>("Title_text");
		m_titleText.text = string.Empty;
		
		m_leftTimeText = transform.FindChild<Text>("LeftTime_text");
	}

	public void ShowUI()
	{
		// InitOnce runs first because RefreshUI uses the texts and the scroller that it sets up.
		InitOnce();
		RefreshUI();
	}
	
	public void RefreshUI()
	{
		System.DateTime from, next, to;
		SoulzData.GetLocalAchieveDailyDate(out from, out next, out to);
		m_titleText.text = TableUtil.GetString(1000013026);

		var leftTime = Util.KST2LocalTime(TimeSpan.FromSeconds(0));
		// Converts a zero span with Util.KST2LocalTime, formats it as HH:mm and inserts it into
		// string template 1100005023.
		m_leftTimeText.text = Util.Format(TableUtil.GetString(1100005023), new object[]{string.Format("{0:HH:mm}", new DateTime(leftTime.Ticks))});

		var list = SoulzData.GetAchieveDailyQuestList();
		// Row order is whatever SorteAchieveDailyOrWeekly returns.
		m_quests = SoulzData.SorteAchieveDailyOrWeekly(list);
		
		m_scroler.SetCount(m_quests.Count);
	}
	
	private void SetCellView(GameObject _Go, int _dataIndex)
	{
		if(_Go == null)
		{
			return;
		}
		// Rows past the end of the sorted list are hidden rather than bound.
		if(m_quests.Count <= _dataIndex)
		{
			_Go.SetActive(false);
			return;
		}
		
		_Go.SetActive(true);
		
		var cell = _Go.GetComponent<UIQuest_AchieveCell>();
		cell.SetData(m_quests[_dataIndex]);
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
