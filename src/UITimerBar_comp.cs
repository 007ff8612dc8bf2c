/*
 * Drives a Unity menu header bar that shows quick-menu buttons, a reset countdown, a manual reset
 * button and a hot time marker. InitOnce must come first: it finds the child objects, wires button
 * clicks to the private handlers, stores the caller's timer and click delegates, adds a
 * RemainTimeListener and registers four arrow markers with LobbyArrowManager. SetData then records
 * the menu and the reset seconds, and UpdateUI toggles the buttons from that menu's MenuTitle row,
 * restarts the listener and refreshes the hot time marker. Listener ticks update the countdown
 * text and forward to the caller, and reset clicks pass the current remaining seconds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UITimerBar_comp : MonoBehaviour
{
	/// <summary>
	/// Selects the MenuTitle row that drives UpdateUI, and decides which hot time type
	/// ShowHotTimeEvent asks for.
	/// </summary>
	private eTitleMenuID m_TitleID;
	/// <summary>
	/// Seconds handed to the RemainTimeListener on every UpdateUI; the one-argument SetData passes
	/// 0.
	/// </summary>
	private int m_ResetTime;

	private GameObject m_manualResetRoot;

	/// <summary>
	/// Groups the reset-timer widgets with the caller's callbacks so the listener handlers and the
	/// click handler can reach them.
	/// </summary>
	private class RESET_INFO
	{
		public GameObject m_RootObject;
		public RemainTimeListener m_ResetTimeListener;
		public Text m_ResetTimerText;
		public Action<double> m_OnClick_ResetTimer;

		public RemainTimeListener.OnChanged_Delegate m_OnChanged_ResetTimer;
		public RemainTimeListener.OnComplete_Delegate m_OnComplete_ResetTimer;
	};
	private RESET_INFO m_resetInfo = new RESET_INFO();

	// Quickmenu
	private GameObject m_MenuHero;
	private GameObject m_MenuInven;
	private GameObject m_MenuTemple;
	private GameObject m_MenuTrain;

	/// <summary>
	/// Collection is an alias of HeroCollection with value 0, so a handler switching on either name
	/// receives the same value from the hero button.
	/// </summary>
	public enum eQuickMenu
	{
		HeroCollection = 0,
		Inven,
		Temple,
		Train,
		Collection = HeroCollection,
	}

	private Action<eQuickMenu> m_OnClick_QuickMenu;

	private bool m_Inited = false;
	/// <summary>
	/// Any of the caller's delegates may be null, because every handler checks before calling them;
	/// the quick-menu delegate is optional.
	/// </summary>
	public void InitOnce(RemainTimeListener.OnChanged_Delegate _OnChanged_ResetTimer, RemainTimeListener.OnComplete_Delegate _OnComplete_ResetTimer, Action<double> _OnClick_ResetTimer, Action<eQuickMenu> _OnClick_QuickMenu = null)
	{
		// A second call returns at once, so buttons never get duplicate listeners and only one
		// RemainTimeListener is added.
		if (m_Inited)
			return;
		m_OnClick_QuickMenu = _OnClick_QuickMenu;

		m_MenuHero = transform.Find("Hero_button").gameObject;
		transform.FindChild<UISoulzButton>("Hero_button/btnArea").onClick.AddListener(OnClick_Menu_HeroCollection);

		m_MenuInven = transform.Find("Inventory_button").gameObject;
		transform.FindChild<UISoulzButton>("Inventory_button/btnArea").onClick.AddListener(OnClick_Menu_Inven);

		m_MenuTemple = transform.Find("Temple_button").gameObject;
		transform.FindChild<UISoulzButton>("Temple_button/btnArea").onClick.AddListener(OnClick_Menu_Temple);

		m_MenuTrain = transform.Find("Train_button").gameObject;
		transform.FindChild<UISoulzButton>("Train_button/btnArea").onClick.AddListener(OnClick_Menu_Train);


		m_resetInfo.m_OnChanged_ResetTimer = _OnChanged_ResetTimer;
		m_resetInfo.m_OnComplete_ResetTimer = _OnComplete_ResetTimer;
		m_resetInfo.m_OnClick_ResetTimer = _OnClick_ResetTimer;
		//
		var resetBtn = transform.FindChild<UISoulzButton>("UIButtonResetTimer/btn_Area");
		resetBtn.image.raycastTarget = true;
		resetBtn.onClick.AddListener(OnClick_ResetTimer);

		m_resetInfo.m_ResetTimerText = transform.FindChild<Text>("UIButtonResetTimer/Hour_num");
		m_resetInfo.m_RootObject = transform.Find("UIButtonResetTimer").gameObject;
		// Stays hidden until UpdateUI decides from ResetAct whether this menu shows a timer.
		m_resetInfo.m_RootObject.SetActive(false);

		// The listener lives on this same GameObject and UpdateUI calls Init on it, so InitOnce
		// must run before SetData.
		m_resetInfo.m_ResetTimeListener = gameObject.AddComponent<RemainTimeListener>();

		// "직접초기화" 버튼. SetActiveManualReset 함수 & SetData 함수로 Reset관련 UI 제어가능.
		var manualResetBtn = transform.FindChild<UISoulzButton>("UIButtonManualReset/btn_Area");
		manualResetBtn.image.raycastTarget = true;
		// Both reset buttons share OnClick_ResetTimer, so the caller can tell them apart only by
		// which one is visible.
		manualResetBtn.onClick.AddListener(OnClick_ResetTimer);
		m_manualResetRoot = transform.Find("UIButtonManualReset").gameObject;
		m_manualResetRoot.gameObject.SetActive(false);

		LobbyArrowManager.Instance.AddToArrowList(LobbyArrowInfo.Create(eLobbyArrowID.hero_collection, transform.FindChild<Transform>("Hero_button/ArrowMarker").gameObject, transform.FindChild<Text>("Hero_button/ArrowMarker/UIPart_PointMarker/Count_num"), null));
		LobbyArrowManager.Instance.AddToArrowList(LobbyArrowInfo.Create(eLobbyArrowID.inven, transform.FindChild<Transform>("Inventory_button/ArrowMarker").gameObject,transform.FindChild<Text>("Inventory_button/ArrowMarker/UIPart_PointMarker/Count_num"), null));
		LobbyArrowManager.Instance.AddToArrowList(LobbyArrowInfo.Create(eLobbyArrowID.temple, transform.FindChild<Transform>("Temple_button/ArrowMarker").gameObject, null, null));
		LobbyArrowManager.Instance.AddToArrowList(LobbyArrowInfo.Create(eLobbyArrowID.train, transform.FindChild<Transform>("Train_button/ArrowMarker").gameObject, null, null));

		// As the last sibling, this bar is drawn above the other children of its parent.
		transform.SetAsLastSibling();

		m_Inited = true;
	}

	public void SetData(eTitleMenuID _title_id)
	{
		SetData(_title_id, 0);
	}

	public void SetData(eTitleMenuID _title_id, int _reset_time)
	{
		m_TitleID = _title_id;
		m_ResetTime = _reset_time;

		// This shows the timer root, but UpdateUI then sets it from ResetAct. If UpdateUI returns
		// early for a null MenuTitle or UserGrade row, the timer root stays visible.
		SetActiveManualReset(false);

		UpdateUI();
	}

	public void ShowHotTimeEvent()
	{
		// Only Arena maps to a hot time type; every other menu asks for NONE.
		DefineValue.HotTime hotTime = DefineValue.HotTime.NONE;
		if (m_TitleID == eTitleMenuID.Arena)
		{
			hotTime = DefineValue.HotTime.ARENA_COST;
		}

		var hottimeData = SoulzData.GetHotTime(hotTime);
		// The marker is shown exactly when a hot time record exists.
		transform.Find("UIButtonResetTimer/HotTime_marker").gameObject.SetActive( null != hottimeData );
		if(null == hottimeData)
		{
			return;
		}

		var localHottimeData = SoulzData.GetLocalHottimeDate(hottimeData);

		// Stays 0 when no local time window is returned.
		float hotTime_remain_time = 0.0f;
		if (null != localHottimeData)
		{
			hotTime_remain_time = (float)localHottimeData.end.Subtract(localHottimeData.Now).TotalSeconds;
		}

		// The marker prefab is created once and reused, so later calls only refresh its fLife and
		// percent text.
		if (hottime_obj == null)
		{
			var tfParent = transform.Find("UIButtonResetTimer/HotTime_marker");
			hottime_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UIPart_HotTime_marker");
			hottime_obj.transform.SetParent(tfParent, false);
			hottime_obj.AddComponent<AutoDestoryVariable>();
		}

		hottime_obj.GetComponent<AutoDestoryVariable>().fLife = hotTime_remain_time;
		// For example, an application_figures of 50 displays as 50%.
		transform.FindChild<Text>("UIButtonResetTimer/HotTime_marker/Percent/HotTime_text").text = hottimeData.application_figures + "%";
	}

	private void UpdateUI()
	{
		int title_id = (int)m_TitleID;

		var title_data = TBL.Container<TBL.ClientTable.MenuTitleManager, TBL.ClientTable.MenuTitle, int>.GetData(title_id);
		if (title_data == null)
			return;

		// The grade row is only checked for existence; a null row stops the update before any UI
		// changes.
		int user_grade = SoulzData.mainData.t_user.user_grade;

		var user_grade_data = TBL.Container<TBL.DataTable.UserGradeManager, TBL.DataTable.UserGrade, int>.GetData(user_grade);
		if (user_grade_data == null)
			return;

		// Set reset timer.
		m_resetInfo.m_RootObject.SetActive(title_data.ResetAct > 0);
		// Restarts the countdown from m_ResetTime on each call, passing this component's handlers,
		// which then forward to the caller's delegates.
		m_resetInfo.m_ResetTimeListener.Init(OnChanged_ResetTimer, OnComplete_ResetTimer, m_ResetTime);

		// Menu Button
		m_MenuInven.SetActive(title_data.QuickBTAct == 1);

		// HeroCollection Unlock Contents
		if (ContentsManager.Instance.IsLocked(eTitleMenuID.HeroCollection))
		{
			m_MenuHero.SetActive(false);
		}
		else
		{
			// QuickBTAct picks the button set: 1 shows inventory, 2 shows hero and temple, 3 shows
			// hero and train, and other values hide all four. Hero is also hidden while
			// HeroCollection is locked.
			m_MenuHero.SetActive(title_data.QuickBTAct == 2 || title_data.QuickBTAct == 3);
		}

		m_MenuTemple.SetActive(title_data.QuickBTAct == 2);
		m_MenuTrain.SetActive(title_data.QuickBTAct == 3);

		
		ShowHotTimeEvent();
		LobbyArrowManager.UpdateUIHelper();
	}


	private void OnChanged_ResetTimer(double _remain_reset_time)
	{
		// Shows the text again after OnComplete_ResetTimer hid it, once the countdown runs again.
		if (!m_resetInfo.m_ResetTimerText.gameObject.activeSelf)
			m_resetInfo.m_ResetTimerText.gameObject.SetActive(true);

		m_resetInfo.m_ResetTimerText.text = Util.ConvertSecondTimeToString(_remain_reset_time);
		if(m_resetInfo.m_OnChanged_ResetTimer != null)
		{
			m_resetInfo.m_OnChanged_ResetTimer(_remain_reset_time);
		}
	}

	private void OnComplete_ResetTimer()
	{
		m_resetInfo.m_ResetTimerText.gameObject.SetActive(false);

		if(m_resetInfo.m_OnComplete_ResetTimer != null)
        {
			m_resetInfo.m_OnComplete_ResetTimer();
        }

		LobbyArrowManager.UpdateUIHelper();
	}

	private void OnClick_ResetTimer()
	{
		// Falls back to 0 when the listener is null, as it is before InitOnce.
		double remain_time = 0.0;
		if (m_resetInfo.m_ResetTimeListener != null)
			remain_time = m_resetInfo.m_ResetTimeListener.GetCurrentRemainTime();

		if (m_resetInfo.m_OnClick_ResetTimer != null)
			m_resetInfo.m_OnClick_ResetTimer(remain_time);

	}

	public RemainTimeListener GetRemainTimeListener()
	{
		return m_resetInfo.m_ResetTimeListener;
	}

	private void OnClick_Menu_HeroCollection()
	{
		if (m_OnClick_QuickMenu != null)
			m_OnClick_QuickMenu(eQuickMenu.HeroCollection);
	}

	private void OnClick_Menu_Inven()
	{
		if (m_OnClick_QuickMenu != null)
			m_OnClick_QuickMenu(eQuickMenu.Inven);
	}

	private void OnClick_Menu_Temple()
	{
		if (m_OnClick_QuickMenu != null)
			m_OnClick_QuickMenu(eQuickMenu.Temple);
	}

	private void OnClick_Menu_Train()
	{
		if (m_OnClick_QuickMenu != null)
			m_OnClick_QuickMenu(eQuickMenu.Train);
	}

	/// <summary>
	/// True swaps the countdown for the manual reset button. False shows the countdown root and
	/// hides the manual button, regardless of ResetAct.
	/// </summary>
	public void SetActiveManualReset(bool _isActive)
	{
		if (_isActive) // 직접초기화 버튼 UI 활성화.
		{
			m_resetInfo.m_RootObject.SetActive(false);
			m_manualResetRoot.SetActive(true);
        }
        else // 기본적은 타이머관련 UI 활성화.
		{
			m_resetInfo.m_RootObject.SetActive(true);
			m_manualResetRoot.SetActive(false);
		}
	}
	
	/// <summary>
	/// Hot time marker instance, created on first use and reused by ShowHotTimeEvent.
	/// </summary>
	GameObject hottime_obj;
}
