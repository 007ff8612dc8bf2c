/*
 * Runs the lobby quest screen, which has three tabs (daily, weekly, achievement) and six category
 * filters under the achievement tab. InitOnce finds the tab buttons and panels in the prefab, adds
 * a list component to each panel and wires clicks to SetTab. SetTab is the one place that switches
 * the visible panel, highlights buttons and asks the chosen list to show itself. ShowUI must run
 * InitOnce before any SetTab, because SetTab reads the dictionaries InitOnce fills. Refresh
 * requests go only to the current tab's list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System.Linq;
using TBL;
using TBL.DataTable;

using TBL.StringTable;


public class UIQuestPanel : UIPanelBase
{
	public enum eTab
	{
		None		=0,
		Daily		=1,
		Weekly		=2,
		Achieve		=3
	}

	/// <summary>
	/// Starts as None, the enum's zero value, so no tab counts as current and the first click on
	/// any tab goes through.
	/// </summary>
	public eTab m_current_tab;
	/// <summary>
	/// The category shown under the achievement tab; every switch of main tab resets it to All.
	/// </summary>
	public eQuestCategory m_current_Achieve_Cat = eQuestCategory.All;

	/// <summary>
	/// Main tab buttons by tab; SetTab turns off the layout of the selected one and turns it on for
	/// the others.
	/// </summary>
	Dictionary<eTab, UISoulzButton>				m_tabMainBtnList = new Dictionary<eTab, UISoulzButton>();
	/// <summary>
	/// Objects shown only while their tab is current. Only Achieve has entries (the six category
	/// roots), so the category row is hidden on the daily and weekly tabs.
	/// </summary>
	Dictionary<eTab,List<GameObject>>			m_tabSubBtnList = new Dictionary<eTab, List<GameObject>>();
	/// <summary>
	/// Content root of each tab; each gets its list component in InitOnce, and only the current
	/// tab's root stays active.
	/// </summary>
	Dictionary<eTab, GameObject>					m_tabPanelList = new Dictionary<eTab, GameObject>();
	Dictionary<eQuestCategory, UISoulzButton>		m_tabAchieveBtnAreaList = new Dictionary<eQuestCategory, UISoulzButton>();
	/// <summary>
	/// Heading inside the achievement panel, set by SetTab from the string table according to the
	/// category.
	/// </summary>
	Text m_achievementText;

	bool m_Inited = false;
	public override void InitOnce()
	{
		// The guard matters because Dictionary.Add throws on a repeated key and AddComponent would
		// attach a second list component to each panel.
		if (m_Inited)
			return;

		m_Inited = true;

		

		CreateTitleTop().InitOnce(OnClick_TopTitle_Exit, OnClick_TopTitle_Exit, PopUp_SoulCashPanel, PopUp_HelpPanel);

        m_achievementText = transform.FindChild<Text>("Achievement/Title_text");

        m_tabMainBtnList.Clear();
		m_tabSubBtnList.Clear();
		m_tabAchieveBtnAreaList.Clear();

		m_tabMainBtnList.Add(eTab.Daily, this.transform.FindChild<UISoulzButton>("ListTab/DailyAchievements/btn_Area"));
		m_tabMainBtnList[eTab.Daily].onClick.AddListener(() => OnClick_TabBtn(eTab.Daily));

		m_tabMainBtnList.Add(eTab.Weekly, this.transform.FindChild<UISoulzButton>("ListTab/WeekilyAchievements/btn_Area"));
		m_tabMainBtnList[eTab.Weekly].onClick.AddListener(() => OnClick_TabBtn(eTab.Weekly));

		m_tabMainBtnList.Add(eTab.Achieve, this.transform.FindChild<UISoulzButton>("ListTab/Achievements/btn_Area"));
		m_tabMainBtnList[eTab.Achieve].onClick.AddListener(() => OnClick_TabBtn(eTab.Achieve));

		m_tabSubBtnList.Add(eTab.Daily,new List<GameObject>());
		m_tabSubBtnList.Add(eTab.Weekly,new List<GameObject>());
		m_tabSubBtnList.Add(eTab.Achieve,new List<GameObject>());
		// These roots are shown and hidden as a group by SetTab, together with the Achieve tab.
		m_tabSubBtnList[eTab.Achieve].Add(transform.Find("ListTab/Achievements_All").gameObject);
		m_tabSubBtnList[eTab.Achieve].Add(transform.Find("ListTab/Achievements_Battle").gameObject);
		m_tabSubBtnList[eTab.Achieve].Add(transform.Find("ListTab/Achievements_Currency").gameObject);
		m_tabSubBtnList[eTab.Achieve].Add(transform.Find("ListTab/Achievements_Growth").gameObject);
		m_tabSubBtnList[eTab.Achieve].Add(transform.Find("ListTab/Achievements_Ready").gameObject);
		m_tabSubBtnList[eTab.Achieve].Add(transform.Find("ListTab/Achievements_Social").gameObject);

		m_tabAchieveBtnAreaList.Add(eQuestCategory.All,this.transform.FindChild<UISoulzButton>("ListTab/Achievements_All/btn_Area"));
		m_tabAchieveBtnAreaList[eQuestCategory.All].onClick.AddListener(()=>OnClick_TabBtn2(eQuestCategory.All));

		m_tabAchieveBtnAreaList.Add(eQuestCategory.Battle,this.transform.FindChild<UISoulzButton>("ListTab/Achievements_Battle/btn_Area"));
		m_tabAchieveBtnAreaList[eQuestCategory.Battle].onClick.AddListener(()=>OnClick_TabBtn2(eQuestCategory.Battle));

		m_tabAchieveBtnAreaList.Add(eQuestCategory.Growth,this.transform.FindChild<UISoulzButton>("ListTab/Achievements_Growth/btn_Area"));
		m_tabAchieveBtnAreaList[eQuestCategory.Growth].onClick.AddListener(()=>OnClick_TabBtn2(eQuestCategory.Growth));

		m_tabAchieveBtnAreaList.Add(eQuestCategory.Ready,this.transform.FindChild<UISoulzButton>("ListTab/Achievements_Ready/btn_Area"));
		m_tabAchieveBtnAreaList[eQuestCategory.Ready].onClick.AddListener(()=>OnClick_TabBtn2(eQuestCategory.Ready));

		m_tabAchieveBtnAreaList.Add(eQuestCategory.Social,this.transform.FindChild<UISoulzButton>("ListTab/Achievements_Social/btn_Area"));
		m_tabAchieveBtnAreaList[eQuestCategory.Social].onClick.AddListener(()=>OnClick_TabBtn2(eQuestCategory.Social));

		m_tabAchieveBtnAreaList.Add(eQuestCategory.Currency,this.transform.FindChild<UISoulzButton>("ListTab/Achievements_Currency/btn_Area"));
		m_tabAchieveBtnAreaList[eQuestCategory.Currency].onClick.AddListener(()=>OnClick_TabBtn2(eQuestCategory.Currency));

		m_tabPanelList.Add(eTab.Daily,transform.Find("DayilyAchievement").gameObject);
		// Each panel gets its list component here and initializes it once; later code reaches it
		// through GetComponent on the stored GameObject.
		m_tabPanelList[eTab.Daily].gameObject.AddComponent<UIQuest_AchieveDaily>().InitOnce();

		m_tabPanelList.Add(eTab.Weekly,transform.Find("WeeklyAchievement").gameObject);
		m_tabPanelList[eTab.Weekly].gameObject.AddComponent<UIQuest_AchieveWeekly>().InitOnce();

		m_tabPanelList.Add(eTab.Achieve,transform.Find("Achievement").gameObject);
		m_tabPanelList[eTab.Achieve].gameObject.AddComponent<UIQuest_Achieve>().InitOnce();
	}

	private void OnClick_TabBtn(eTab tab)
	{
		// Clicking the tab already shown does nothing. Switching to another main tab always opens
		// its list at category All.
		if(m_current_tab == tab)
			return;

		SetTab(tab,eQuestCategory.All);
	}
	private void OnClick_TabBtn2(eQuestCategory tab)
	{
		// Unlike main tabs, a category click runs SetTab even for the current category, which
		// reloads the list.
		m_current_Achieve_Cat = tab;
		SetTab(eTab.Achieve,tab);
	}
	private void SetTab(eTab _tab, eQuestCategory _cat)
	{
		m_current_tab = _tab;
		m_current_Achieve_Cat = _cat;
		// Only the six listed categories set the heading; any other value leaves the previous
		// text. The heading is also updated when daily or weekly is chosen, while its panel is
		// hidden.
		switch(_cat)
		{
		case eQuestCategory.All:		m_achievementText.text = TableUtil.GetString(1000013018); break;
		case eQuestCategory.Battle:		m_achievementText.text = TableUtil.GetString(1000013019); break;
		case eQuestCategory.Growth:		m_achievementText.text = TableUtil.GetString(1000013020); break;
		case eQuestCategory.Ready:		m_achievementText.text = TableUtil.GetString(1000013021); break;
		case eQuestCategory.Social:		m_achievementText.text = TableUtil.GetString(1000013022); break;
		case eQuestCategory.Currency:	m_achievementText.text = TableUtil.GetString(1000013023); break;
		}

		// The current tab's button gets its layout turned off and its panel activated; every other
		// tab gets the reverse, so one panel is active after each call.
		foreach (var item in m_tabMainBtnList) 
		{
			if (item.Key == m_current_tab) 
			{
				item.Value.SetLayoutActive (false);
				m_tabPanelList [item.Key].gameObject.SetActive (true);
			} 
			else 
			{
				item.Value.SetLayoutActive (true);
				m_tabPanelList [item.Key].gameObject.SetActive (false);
			}
		}

		foreach (var list in m_tabSubBtnList) 
		{
			if (list.Key == m_current_tab) 
			{
				list.Value.ForEach((it)=>it.SetActive(true));
			} 
			else 
			{
				list.Value.ForEach ((it)=>it.SetActive(false));
			}
		}

		// The list is shown after its panel has been activated above, so it rebuilds on an active
		// object.
		if (m_current_tab == eTab.Daily) {
			m_tabPanelList [eTab.Daily].GetComponent<UIQuest_AchieveDaily> ().ShowUI ();
		} else if (m_current_tab == eTab.Weekly) {
			m_tabPanelList [eTab.Weekly].GetComponent<UIQuest_AchieveWeekly> ().ShowUI ();
		} else if (m_current_tab == eTab.Achieve) {
			m_tabPanelList [eTab.Achieve].gameObject.GetComponent<UIQuest_Achieve>().ShowUI(m_current_Achieve_Cat);
		}

		// Only the chosen category's button is turned off, and only on the achievement tab. For
		// example, SetTab(Daily, All) leaves all six category buttons with layout on.
		foreach (var item in m_tabAchieveBtnAreaList) 
		{
			if (item.Key == m_current_Achieve_Cat && m_current_tab == eTab.Achieve) 
			{
				item.Value.SetLayoutActive (false);
			} 
			else 
			{
				item.Value.SetLayoutActive (true);
			}
		}
	}

	/// <summary>
	/// Lobby entry point: hides the lobby's default panel before asking UIManager to show this
	/// panel.
	/// </summary>
	public static void ShowUIHelper()
	{
		LobbyController.Instance.HideLobbyDefaultPanel();
		UIManager.Instance.ShowUI_N<UIQuestPanel>();
	}

	public override void ShowUI(params object[] _params)
	{
		// InitOnce comes first because SetTab below needs the filled dictionaries.
		InitOnce();
		base.ShowUI(_params);

		m_TitleTopPanel.SetData(eTitleMenuID.Quest);		

        var achieveDaily = SoulzData.GetAchieveDailyQuestList();
        var achieveWeekily = SoulzData.GetAchieveWeeklyQuestList();
        var AchieveAll = SoulzData.GetAchieveQuestList();

        // The opening tab is the first of daily, weekly and achievement that holds a quest for
        // which SoulzData.completeQuest returns true. For example, with none in daily and one in
        // weekly, the weekly tab opens. With no such quest anywhere, it falls back to daily.
        if (achieveDaily.Count>0 && achieveDaily.Exists(x => SoulzData.completeQuest(x.tid)))
        {
            SetTab(eTab.Daily, eQuestCategory.All);

        }
        else if(achieveWeekily.Count>0 && achieveWeekily.Exists(x => SoulzData.completeQuest(x.tid)))
        {
            SetTab(eTab.Weekly, eQuestCategory.All);
        }
        else if(AchieveAll.Count>0 && AchieveAll.Exists(x => SoulzData.completeQuest(x.tid)))
        {
            SetTab(eTab.Achieve, eQuestCategory.All);
        }
        else
        {
            SetTab(eTab.Daily, eQuestCategory.All);

        }

    }

    public override void ShowUI_PostProcess() 
	{
		// Asks TutorialManager to check tutorials for the LobbyQuestPanel location each time the
		// panel has been shown.
		TutorialManager.Instance.CheckTutorialExcute(eTutorialActivateLocation.LobbyQuestPanel);
	}

	public override void ManagedRefresh()
	{
		base.ManagedRefresh();
		// A managed refresh reloads only the current tab's list; other tabs reload when SetTab
		// next selects them.
		RefreshUI();
	}

	public override void HideUI()
	{
        // Clears the AchieveQuest notification before hiding, then tells the lobby controller that
        // this panel closed.
        NotifyManager.Instance.RemoveNotify(eNotifyType.AchieveQuest);

        base.HideUI();
		LobbyController.Instance.OnHideUI(this);
		
	}


	private void OnClick_TopTitle_Exit()
	{
		// The exit button hides this panel and then reports the close to the lobby controller, the
		// same report HideUI makes.
		HideUISelf();
		LobbyController.Instance.OnHideUI(this);
	}

	public void RefreshUI()
	{
		try
		{
			// While m_current_tab is still None no branch matches and nothing happens. Any
			// exception from a list refresh is caught and dropped, so the caller carries on.
			if (m_current_tab == eTab.Achieve) 
			{
				m_tabPanelList [m_current_tab].GetComponent<UIQuest_Achieve> ().RefreshUI ();
			} 
			else if (m_current_tab == eTab.Daily) 
			{
				m_tabPanelList [m_current_tab].GetComponent<UIQuest_AchieveDaily> ().RefreshUI ();
			} 
			else if (m_current_tab == eTab.Weekly) 
			{
				m_tabPanelList [m_current_tab].GetComponent<UIQuest_AchieveWeekly> ().RefreshUI ();
			}
		}
		catch (Exception)
		{
		}
	}
}
