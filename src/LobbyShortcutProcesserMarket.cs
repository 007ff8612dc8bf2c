/*
 * Opens the lobby market menu as a shortcut on a chosen tab. Play stores the tab, raises the
 * playing flag and restarts coPlay on LobbyController, which shows a loading indicator, loads the
 * market panel through coLoadAsset and then calls LobbyController.Shortcut; IsPlaying and GetTab
 * report the pending request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TBL;

public class LobbyShortcutProcesserMarket : LobbyShortcutProcesserBase
{
	private const string TAG = "LobbyShortcutProcesserMarket, ";

	public enum eTab
	{
		ItemShop = 0,
		SkillShop = 1,

	}

	private bool m_isPlaying;

	private Edelweiss.Coroutine.SafeCoroutine m_coroutine;

	private eTab m_tab;

	public void Play(eTab _tab)
	{
		m_tab = _tab;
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
			typeof(UIMarketPanel), 
		};
		yield return Util.StartSafeCoroutine(LobbyController.Instance, coLoadAsset(asset_list));

		bool isSuccess = LobbyController.Instance.Shortcut(LobbyMenu.Market);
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

	public eTab GetTab()
	{
		return m_tab;
	}

	public void Stop()
	{
		m_isPlaying = false;

		UILoadingPanel.HideUIHelper();
	}
}
