/*
 * Displays one row of a quest list. SetData looks up the quest's data and string tables by tid,
 * fills the texts, progress bar and icons, and chooses which of the Get, Goto and Completed
 * objects to show. The Get button hands the quest back through onClick_Reward. The Goto button
 * hides the quest panel and opens a lobby menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TBL;
using TBL.DataTable;
using TBL.StringTable;

public class UIQuest_AchieveCell : MonoBehaviour
{
	[SerializeField] Net.QuestData questData;
	/// <summary>
	/// Set by the owning list in SetCellView right after SetData, and invoked by OnClick_Reward.
	/// </summary>
	public Action<Net.QuestData> onClick_Reward;

	UISoulzButton btnGoto;
	UISoulzButton btnGet;	
	Image m_questIcon;
	
	bool is_inited = false;
	public void InitOnce()
	{
		if(is_inited) return;
		is_inited = true;
		
		btnGoto = transform.FindChild<UISoulzButton>("BasicSlot/Goto_Button/btnGoTo");
		btnGoto.onClick.AddListener (OnClick_Goto);
		
		btnGet = transform.FindChild<UISoulzButton>("BasicSlot/Get_Button/btnGet");
		btnGet.onClick.AddListener (OnClick_Reward);
		
		m_questIcon = transform.FindChild<Image> ("BasicSlot/QuestIcon/IconImage");
		m_questIcon.sprite = null;
	}
	
	public void SetData(Net.QuestData _questData)
	{
		// InitOnce runs here so a row can be bound without a separate setup call.
		InitOnce();
		questData = _questData;
		
		TBL.DataTable.Quest dataTable = TBL.Container<TBL.DataTable.QuestManager,TBL.DataTable.Quest, int>.GetData(questData.tid);
		// If either table lacks the tid, the row keeps whatever it showed before.
		if(dataTable == null)
		{
			return;
		}
		
		TBL.StringTable.Quest stringTable = TBL.Container<TBL.StringTable.QuestManager,TBL.StringTable.Quest, int>.GetData(questData.tid);
		if(stringTable == null)
		{
			return;
		}

		m_questIcon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.General_Icon, dataTable.Icon);

		transform.FindChild<Text> ("Text/PrizeTitle_text").text = stringTable.Name;
		transform.FindChild<Text> ("Text/PrizeInfo_text").text = stringTable.Detail;

		// Type 1 shows the count divided by RequirementRefValue against ShownRequirement, while
		// the bar uses the raw count over RequirementTotal; for example, cnt 3 with a total of 10
		// fills the bar to 0.3.
		if(dataTable.RequirementType == 1)
		{
			transform.FindChild<Text>("Text/AmountCount").text = (questData.cnt/dataTable.RequirementRefValue ) + "/" + dataTable.ShownRequirement;
			transform.FindChild<Slider>("BasicSlot/AmountBar").value = (float)questData.cnt / (float)dataTable.RequirementTotal ();
		}
		else if (dataTable.RequirementType == 2) 
		{
			// Type 2 takes its progress from the user's winning_streak instead of cnt, unless cnt
			// is -1 or has reached RequirementTotal.
			if (questData.cnt == -1 || dataTable.RequirementTotal () <= questData.cnt) 
			{
				transform.FindChild<Text> ("Text/AmountCount").text = dataTable.ShownRequirement + "/" + dataTable.ShownRequirement;
				transform.FindChild<Slider> ("BasicSlot/AmountBar").value = 1;
			}
			else
			{
				transform.FindChild<Text> ("Text/AmountCount").text = SoulzData.mainData.t_user.winning_streak + "/" + dataTable.ShownRequirement;
				transform.FindChild<Slider> ("BasicSlot/AmountBar").value = SoulzData.mainData.t_user.winning_streak / (float)dataTable.ShownRequirement;
			}
		}
		else
		{
			transform.FindChild<Text>("Text/AmountCount").text = questData.cnt + "/" + dataTable.ShownRequirement;
			transform.FindChild<Slider>("BasicSlot/AmountBar").value = (float)questData.cnt / (float)dataTable.RequirementTotal ();
		}
		transform.FindChild<Text> ("Text/Award_amount").text = dataTable.AwardAmount.ToString ();
		

		// A count of -1 overrides the text and bar set above: the bar is full, the award and both
		// buttons are hidden, and Completed is shown. Otherwise a count at or above
		// RequirementTotal shows Get, and below it Goto shows only when QuestShotCut is nonzero.
		if(questData.cnt == -1)
		{
			transform.Find("Text/Award_amount").gameObject.SetActive(false);
			transform.Find("BasicSlot/AwardIconRoot").gameObject.SetActive(false);			
			transform.Find("BasicSlot/Get_Button").gameObject.SetActive(false);
			transform.Find("BasicSlot/Goto_Button").gameObject.SetActive(false);
			transform.Find("BasicSlot/Completed").gameObject.SetActive(true);
			transform.FindChild<Text>("Text/AmountCount").text = dataTable.ShownRequirement + "/" + dataTable.ShownRequirement;
			transform.FindChild<Slider>("BasicSlot/AmountBar").value = 1;
		}else if (dataTable.RequirementTotal() <= questData.cnt) 
		{
			transform.Find ("Text/Award_amount").gameObject.SetActive (true);
			transform.Find ("BasicSlot/AwardIconRoot").gameObject.SetActive (true);
			transform.Find ("BasicSlot/Get_Button").gameObject.SetActive (true);
			transform.Find ("BasicSlot/Goto_Button").gameObject.SetActive (false);
			transform.Find ("BasicSlot/Completed").gameObject.SetActive (false);
		}
		else
		{
			transform.Find ("Text/Award_amount").gameObject.SetActive (true);
			transform.Find ("BasicSlot/AwardIconRoot").gameObject.SetActive (true);
			transform.Find ("BasicSlot/Get_Button").gameObject.SetActive (false);
			transform.Find ("BasicSlot/Goto_Button").gameObject.SetActive (dataTable.QuestShotCut != 0);
			transform.Find ("BasicSlot/Completed").gameObject.SetActive (false);
		}

		TBL.DataTable.SkillAndItem item = TBL.Container<TBL.DataTable.SkillAndItemManager,TBL.DataTable.SkillAndItem, int>.GetData(dataTable.AwardItemID);
		// Without an item row for AwardItemID, the award icon is left as it was.
		if (item == null) {
			return;
		}
		
		transform.FindChild<Image> ("BasicSlot/AwardIconRoot/Icon").sprite = AssetBundleManager.Instance.GetSprite (AtlasType.Item_Icon, item.Icon);
	}
	

	
	public void OnClick_Goto()
	{
		TBL.DataTable.Quest dataTable = TBL.Container<TBL.DataTable.QuestManager,TBL.DataTable.Quest, int>.GetData(questData.tid);
		if(dataTable == null)
			return;
		if (dataTable.QuestShotCut != 0) 
		{
			// QuestShotCut is cast to a LobbyMenu; a shortcut to the Quest menu itself is ignored.
			LobbyMenu menu = (LobbyMenu)dataTable.QuestShotCut;
			if (menu == LobbyMenu.Quest)
				return;

			// The quest panel is hidden before the lobby opens the target menu.
			UIManager.Instance.HideUI_N<UIQuestPanel>();
			LobbyController.Instance.Shortcut (menu);
		}
		

	}
	
	public void OnClick_Reward()
	{
		onClick_Reward(questData);
	}
}
