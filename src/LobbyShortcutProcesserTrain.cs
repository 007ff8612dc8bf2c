/*
 * Opens the lobby train menu as a shortcut, carrying a card tid for a popup. Play stores the tid,
 * raises the playing flag and restarts coPlay on LobbyController, which shows a loading indicator,
 * loads the train panel and hero list popup, then calls LobbyController.Shortcut; IsPlaying and
 * GetPopupCardTid report the request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TBL;

public class LobbyShortcutProcesserTrain : LobbyShortcutProcesserBase
{
	private const string TAG = "LobbyShortcutProcesserTrain, ";

	private bool m_isPlaying;

	private Edelweiss.Coroutine.SafeCoroutine m_coroutine;

	private int m_popupCardTid;

	public void Play(int _card_tid)
	{
		m_isPlaying = true;

		m_popupCardTid = _card_tid;

		// Stopping the earlier run first means repeated Play calls leave only one load-and-open
		// sequence running.
		Util.StopSafeCoroutine(LobbyController.Instance, m_coroutine);
		m_coroutine = Util.StartSafeCoroutine(LobbyController.Instance, coPlay());
	}

	private IEnumerator coPlay()
	{
		UILoadingPanel.ShowUIHelper(eLoadingWaitType.ShowIndicator_WithoutErrorPopup_10sec);

		Type[] asset_list = {
			typeof(UITrainPanel_new), typeof(UIPopUp_HeroList),
		};
		yield return Util.StartSafeCoroutine(LobbyController.Instance, coLoadAsset(asset_list));

		bool isSuccess = LobbyController.Instance.Shortcut(LobbyMenu.Train);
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

	public int GetPopupCardTid()
	{
		return m_popupCardTid;
	}

	public void Stop()
	{
		m_isPlaying = false;

		UILoadingPanel.HideUIHelper();
	}
}
