/*
 * Offers the next play modes and forwards the chosen ePlayMode to the caller's action, while the
 * exit button sends GoToLobby. ShwoUIHelper hides UIBattleTurnoverNew before showing this panel.
 * ShowUI picks which mode cells appear from the current challenge tid and the cleared challenge
 * tid. Clicks do not close the panel themselves; the action receives the mode and decides.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPopUp_PlayModeSelect : UIPanelBase
{
	#region Member Variables

	private GameObject m_nextStageRoot;
	private GameObject m_singleChallengeRoot;
	private GameObject m_quickBattleRoot;
	private GameObject m_activeText;

	private Action<ePlayMode> m_OnClick_Event;

	private bool m_inited;

	#endregion Member Variables


	#region Unity Callback

	public override void InitOnce()
	{
		if (m_inited == true)
		{
			return;
		}

		// Exit
		transform.FindChild<UISoulzButton>("Exit_button/btn_Area").onClick.AddListener(() => OnClick_Event(ePlayMode.GoToLobby));
		
		m_nextStageRoot = transform.Find("ModeSelect_grid/Viewport/ModeSelect_grid/UICell_PlayMode_Tutorial").gameObject;
		transform.FindChild<UISoulzButton>("ModeSelect_grid/Viewport/ModeSelect_grid/UICell_PlayMode_Tutorial/btn_Area").onClick.AddListener(() => OnClick_Event(ePlayMode.NextStage));

		m_singleChallengeRoot = transform.Find("ModeSelect_grid/Viewport/ModeSelect_grid/UICell_PlayMode_Challenge").gameObject;
		transform.FindChild<UISoulzButton>("ModeSelect_grid/Viewport/ModeSelect_grid/UICell_PlayMode_Challenge/btn_Area").onClick.AddListener(() => OnClick_Event(ePlayMode.SingleChallenge));

		m_quickBattleRoot = transform.Find("ModeSelect_grid/Viewport/ModeSelect_grid/UICell_PlayMode_Battle").gameObject;
		transform.FindChild<UISoulzButton>("ModeSelect_grid/Viewport/ModeSelect_grid/UICell_PlayMode_Battle/btn_Area").onClick.AddListener(() => OnClick_Event(ePlayMode.QuickBattle));

		m_activeText = transform.Find("Advice_text").gameObject;

		m_inited = true;
	}

	#endregion Unity Callback


	#region Public Function
	public static void ShwoUIHelper(Action<ePlayMode> _OnClick_Event)
	{
		// 모드 선택 UI를 띄우면 게임 플레이는 종료한다는 뜻이다.
		// 즉, 모드를 선택해서 게임 플레이 UI로 넘어가면 게임 플레이 UI가 다시 초기화된다.
		
		UIManager.Instance.HideUI_N<UIBattleTurnoverNew>();

		UIManager.Instance.ShowUI<UIPopUp_PlayModeSelect>(_OnClick_Event);
	}

	public override void ShowUI(params object[] _params)
	{
		InitOnce();

		base.ShowUI(_params);

		m_OnClick_Event = (Action<ePlayMode>)_params[0];


		// 룰 변경
		m_quickBattleRoot.SetActive(true);
		// Quick battle is always shown. With challenge tid 30012 the next-stage cell and the
		// advice text are hidden, and any other tid shows both.
		if (BattleNet.Instance.GetChallengeTid() == 30012)
		{
			m_nextStageRoot.SetActive(false);
			m_singleChallengeRoot.SetActive(true);
			m_activeText.SetActive(false);
		}
		else
		{
			m_nextStageRoot.SetActive(true);
			m_singleChallengeRoot.SetActive(true);
			m_activeText.SetActive(true);
		}

		// This check runs after the branch above and overrides it. For example, with a cleared
		// challenge tid of 5 and challenge 30012, only the quick battle cell stays visible.
		if (SoulzData.GetClearedChallengeTid() >= 5)
		{
			m_singleChallengeRoot.SetActive(false);
		}
	}

	private void OnClick_Event(ePlayMode _mode)
	{
		if (m_OnClick_Event != null)
		{
			m_OnClick_Event(_mode);
		}
	}


	/// <summary>
	/// Overridden with an empty body, so Escape does nothing in this panel.
	/// </summary>
	public override void OnEscapeKeyPress()
	{

	}

	public override void HideUI()
	{
		base.HideUI();
	}
	#endregion Public Function

	/// <summary>
	/// ReplayBattle has the same value 0 as NextStage, so the two compare equal and a switch cannot
	/// tell them apart.
	/// </summary>
	public enum ePlayMode
	{
		NextStage,
		SingleChallenge,
		QuickBattle,
		GoToLobby,
		ReplayBattle = NextStage,	// opens the Basic stages
	}
}
