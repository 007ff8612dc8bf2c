/*
 * Shared setup for the quest list panels. InitOnce adds a scroller to the ScrollRect child,
 * creates one "UICell_Achievement" row template with a cell component, and uses its height as the
 * row height. ClaimAll sends one request with every quest whose count has reached its requirement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIQuest_AchieveBase : MonoBehaviour
{
	protected SoulzScrollerController m_scroler;	

	public void InitOnce(Action<GameObject,int> _SetCellView, Action _OnClick_ClaimAll)
	{
		m_scroler = transform.Find("ScrollRect").gameObject.AddComponent<SoulzScrollerController>();
		var cell = SoulzFactory.Instance.CreateUIcellObject(transform, "UICell_Achievement");
		cell.AddComponent<UIQuest_AchieveCell>();
		m_scroler.Set(0, (int)cell.GetRectTransform().rect.height, cell, _SetCellView);

		transform.FindChild<UISoulzButton>("ClaimAll/btn_Area").onClick.AddListener(()=> { _OnClick_ClaimAll(); });		
	}
	


	/// <summary>
	/// For example, with RequirementTotal 5, a cnt of 5 is included and a cnt of 4 is not. When
	/// nothing qualifies, no request is sent and _callback is never called.
	/// </summary>
	protected void ClaimAll(List<Net.QuestData> _quests, Action _callback)
	{
		List<int> canReward = new List<int>();
		foreach (var item in _quests.Iter()) 
		{
			TBL.DataTable.Quest table = TBL.Container<TBL.DataTable.QuestManager,TBL.DataTable.Quest, int>.GetData(item.tid);
			if(table.RequirementTotal() <= item.cnt) 
			{
				canReward.Add(item.tid);
			}
		}

		if (canReward.Count > 0) 
		{
			Net.Instance.AchieveRewards (canReward, () => {
				if (_callback != null)
					_callback ();
			});
		}
	}

}
