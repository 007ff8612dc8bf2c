/*
 * Shows a waiting panel while a battle connects, with mode-specific text and a cancel button, and
 * cycles random hero illustrations until it is hidden. ShowUIHelper passes the mode and a cancel
 * callback; ShowUI stores them, sets the text and starts coShowRandHero. Cancel, escape and app
 * pause all go through OnClick_Cancel, which in free battle asks for confirmation before hiding,
 * telling the deck panel to exit and running the callback. In free battle a five second timer
 * calls noAckFreeBattle unless HideUI cancels it first.
 */
using System;
using System.Collections.Generic;
using Edelweiss.Coroutine;
using TBL;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DataTable = TBL.DataTable;

public class UIBattleWaitPanel : UIPopupBase
{
	private bool m_Inited;

	private Action m_OnCancel_Handler;

	private BattleNetMode battle_mode;

	private GameObject m_cancelButton;

	private Image m_heroImage;

	private Text m_heroTitle;

	private Text m_heroAbilDesc;

	private SafeCoroutine m_coShowRandHero;

	public override void InitOnce()
	{
		if (this.m_Inited)
		{
			return;
		}
		(base.transform.FindChild<UISoulzButton>("Cancel_button/btn_Area") as UISoulzButton).onClick.AddListener(new UnityAction(this.OnClick_Cancel));
		this.m_cancelButton = base.transform.Find("Cancel_button").gameObject;
		this.m_heroImage = base.transform.FindChild<Image>("Illust_root/Hero_illust");
		this.m_heroTitle = base.transform.FindChild<Text>("Info/Title");
		this.m_heroAbilDesc = base.transform.FindChild<Text>("Info/Detail_text");
		this.m_Inited = true;
	}

	public static void ShowUIHelper(BattleNetMode battleMode, Action _OnCancel_Handler)
	{
		UIManager.Instance.ShowUI_N<UIBattleWaitPanel>(new object[]
		{
			battleMode,
			_OnCancel_Handler
		});
	}

	public static void HideUIHelper()
	{
		UIManager.Instance.HideUI_N<UIBattleWaitPanel>();
	}

	public override void ShowUI(params object[] _params)
	{
		this.InitOnce();
		base.ShowUI(_params);
		base.transform.SetAsLastSibling();
		// _params holds the mode first and then the cancel callback, which may be null; every
		// caller checks for null before using it.
		this.battle_mode = (BattleNetMode)((int)_params[0]);
		this.m_OnCancel_Handler = (Action)_params[1];
		// Free battle clears any earlier timer and arms a new five second one only when the deck
		// panel exists and RequestFreeBattleUser returns true.
		if (this.battle_mode == BattleNetMode.free_battle)
		{
			base.transform.FindChild<Text>("Connenting_text").text = TableUtil.GetString(1000000062);
			base.CancelInvoke("noAckFreeBattle");
			if (UIManager.Instance.GetUI_N<UIDeckPanel_New>() != null && UIManager.Instance.GetUI_N<UIDeckPanel_New>().RequestFreeBattleUser())
			{
				base.Invoke("noAckFreeBattle", 5f);
			}
		}
		else if (this.battle_mode == BattleNetMode.single)
		{
			base.transform.FindChild<Text>("Connenting_text").text = TableUtil.GetString(1000000058);
		}
		else if (this.battle_mode == BattleNetMode.battle)
		{
			base.transform.FindChild<Text>("Connenting_text").text = TableUtil.GetString(1100000904);
		}
		else if (this.battle_mode == BattleNetMode.arena)
		{
			base.transform.FindChild<Text>("Connenting_text").text = TableUtil.GetString(1100000801);
		}
		// Single mode hides the button, but escape and app pause can still reach OnClick_Cancel.
		if (this.battle_mode == BattleNetMode.single)
		{
			this.m_cancelButton.SetActive(false);
		}
		else
		{
			this.m_cancelButton.SetActive(true);
		}
		// The hero cycle is restarted so repeated shows never run two cycles.
		Util.StopSafeCoroutine(this, this.m_coShowRandHero);
		this.m_coShowRandHero = Util.StartSafeCoroutine(this, this.coShowRandHero());
	}

	public override void ManagedRefresh()
	{
	}

	private IEnumerator<YieldInstruction> coShowRandHero()
	{
		Stack<DataTable.Card> rand_list = new Stack<DataTable.Card>();
		// Runs until stopped: when the shuffled stack of all hero cards is empty it is refilled,
		// and one hero is shown per Waiting_Duration; with no heroes nothing changes and it only
		// waits.
		for (;;)
		{
			if (rand_list.Count <= 0)
			{
				List<DataTable.Card> lst = DataTable.CardManager.list.FindAll((DataTable.Card it) => DefineValue.IsHero(it.ID));
				rand_list = Util.CreateShuffledStack<DataTable.Card>(lst);
			}
			DataTable.Card tbl = null;
			if (rand_list.Count > 0)
			{
				tbl = rand_list.Pop();
			}
			if (tbl != null)
			{
				this.m_heroImage.sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_heroillust, tbl.Illust_Full);
				this.m_heroTitle.text = TableLocalize.Text_Name(tbl);
				this.m_heroAbilDesc.text = TableLocalize.Text_AbillityDesc(tbl);
			}
			yield return new WaitForSeconds((float)TableUtil.DefineDuration.Waiting_Duration);
		}
	}

	/// <summary>
	/// When the timer fires, an OK-only popup names the friend, and closing it does the same
	/// teardown as a confirmed cancel.
	/// </summary>
	public void noAckFreeBattle()
	{
		string text = Util.Format(TableUtil.GetString(1200001011), new object[]
		{
			UIManager.Instance.GetUI_N<UIDeckPanel_New>().friend_nick
		});
		UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.Ok, text, delegate(ePopUpAskResult __ask_result)
		{
			this.HideUISelf();
			UIDeckPanel_New ui_N = UIManager.Instance.GetUI_N<UIDeckPanel_New>();
			if (ui_N != null)
			{
				ui_N.ExitProcessByFreeBattleWaitPanel();
			}
			if (this.m_OnCancel_Handler != null)
			{
				this.m_OnCancel_Handler();
			}
		}, new UIPopUp_AskPanel_General.eOption[0]);
	}

	public void SetConnectingText(string msg)
	{
		base.transform.FindChild<Text>("Connenting_text").text = msg;
	}

	private void OnClick_Cancel()
	{
		if (this.battle_mode == BattleNetMode.free_battle)
		{
			string text = Util.Format(TableUtil.GetString(1200001006), new object[]
			{
				UIManager.Instance.GetUI_N<UIDeckPanel_New>().friend_nick
			});
			// Only a Yes answer hides the panel, exits the deck panel and runs the callback; any
			// other answer leaves the panel waiting.
			UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.YesNo, text, delegate(ePopUpAskResult __ask_result)
			{
				if (__ask_result == ePopUpAskResult.Yes)
				{
					this.HideUISelf();
					UIDeckPanel_New ui_N = UIManager.Instance.GetUI_N<UIDeckPanel_New>();
					if (ui_N != null)
					{
						ui_N.ExitProcessByFreeBattleWaitPanel();
					}
					if (this.m_OnCancel_Handler != null)
					{
						this.m_OnCancel_Handler();
					}
				}
			}, new UIPopUp_AskPanel_General.eOption[0]);
		}
		else
		{
			this.HideUISelf();
			if (this.m_OnCancel_Handler != null)
			{
				this.m_OnCancel_Handler();
			}
		}
	}

	public override void HideUI()
	{
		base.HideUI();
		// The hero cycle and the free battle timer are stopped so neither runs after hiding.
		Util.StopSafeCoroutine(this, this.m_coShowRandHero);
		base.StopAllCoroutines();
		base.CancelInvoke("noAckFreeBattle");
	}

	public override void OnEscapeKeyPress()
	{
		this.OnClick_Cancel();
	}

	/// <summary>
	/// Pausing the app counts as a cancel press; in free battle this opens the confirmation popup
	/// instead of leaving at once.
	/// </summary>
	public void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			this.OnClick_Cancel();
		}
	}
}
