/*
 * Opens the lobby challenge menu as a shortcut for a chosen single mode. Play stores the mode,
 * raises the playing flag and restarts coPlay on LobbyController, which shows a loading indicator,
 * loads the challenge panel through coLoadAsset and then calls LobbyController.Shortcut; IsPlaying
 * and GetMode report the pending request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TBL;

public class LobbyShortcutProcesserChallenge : LobbyShortcutProcesserBase
{
	private const string TAG = "LobbyShortcutProcesserChallenge, ";

	private bool m_isPlaying;

	private Edelweiss.Coroutine.SafeCoroutine m_coroutine;

	private eSingleModeType m_challengeMode;

	public void Play(eSingleModeType _mode)
	{
		m_challengeMode = _mode;
		m_isPlaying = true;

		// Stopping the earlier run first means repeated Play calls leave only one load-and-open
		// sequence running.
		Util.StopSafeCoroutine(LobbyController.Instance, m_coroutine);
		m_coroutine = Util.StartSafeCoroutine(LobbyController.Instance, coPlay());
	}

	private IEnumerator coPlay()
	{
		UILoadingPanel.ShowUIHelper(eLoadingWaitType.ShowIndicator_WithoutErrorPopup_10sec);

		Type[] asset_list = { 
			typeof(UIChallengePanel), 
		};
		yield return Util.StartSafeCoroutine(LobbyController.Instance, coLoadAsset(asset_list));

		bool isSuccess = LobbyController.Instance.Shortcut(LobbyMenu.Challenge);
		// On success the flag and indicator are left up; only Stop clears them.
		if (isSuccess == false)
		{
			Stop();
		}
	}

	public bool IsPlaying()
	{
		return m_isPlaying;
	}

	public eSingleModeType GetMode()
	{
		return m_challengeMode;
	}

	public void Stop()
	{
		m_isPlaying = false;

		UILoadingPanel.HideUIHelper();
	}
}
