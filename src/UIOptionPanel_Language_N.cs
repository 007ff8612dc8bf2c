/*
 * Lets the player pick the game language from a fixed set of buttons keyed by SystemLanguage.
 * InitOnce checks each language against the language table: one with no row or a Support value of
 * zero or less is shown locked and only posts a message when clicked, while the others become
 * selectable. ShowUI starts from the saved language, and OnClick_Ok, after a yes/no confirmation,
 * hands a changed choice to SoulzMain.ResetLanguageProcess and restores the login once that
 * completes.
 */
using System;
using System.Collections.Generic;
using TBL;
using TBL.LanguageTable;
using UnityEngine;
using UnityEngine.UI;

public class UIOptionPanel_Language_N : UIBase
{
	private bool isInited;

	private Dictionary<SystemLanguage, UISoulzButton> m_languageBtnDic = new Dictionary<SystemLanguage, UISoulzButton>();

	/// <summary>
	/// Language currently highlighted on the page.
	/// </summary>
	private SystemLanguage m_languageType = SystemLanguage.Unknown;

	/// <summary>
	/// Language that was active when the page opened, or the one last confirmed; OnClick_Ok does
	/// nothing while the selection still equals it.
	/// </summary>
	private SystemLanguage m_languageTypePrev = SystemLanguage.Unknown;

	public override void InitOnce()
	{
		if (this.isInited)
		{
			return;
		}
		this.m_languageBtnDic.Clear();
		this.m_languageBtnDic.Add(SystemLanguage.English, base.transform.FindChild<UISoulzButton>("MenuButtons/English/btnLanguage"));
		this.m_languageBtnDic.Add(SystemLanguage.Korean, base.transform.FindChild<UISoulzButton>("MenuButtons/Korean/btnLanguage"));
		this.m_languageBtnDic.Add(SystemLanguage.German, base.transform.FindChild<UISoulzButton>("MenuButtons/German/btnLanguage"));
		this.m_languageBtnDic.Add(SystemLanguage.French, base.transform.FindChild<UISoulzButton>("MenuButtons/French/btnLanguage"));
		this.m_languageBtnDic.Add(SystemLanguage.Spanish, base.transform.FindChild<UISoulzButton>("MenuButtons/Spenish/btnLanguage"));
		this.m_languageBtnDic.Add(SystemLanguage.ChineseSimplified, base.transform.FindChild<UISoulzButton>("MenuButtons/Chinese_SC/btnLanguage"));
		this.m_languageBtnDic.Add(SystemLanguage.ChineseTraditional, base.transform.FindChild<UISoulzButton>("MenuButtons/Chinese_TC/btnLanguage"));
		this.m_languageBtnDic.Add(SystemLanguage.Italian, base.transform.FindChild<UISoulzButton>("MenuButtons/Italian/btnLanguage"));
		this.m_languageBtnDic.Add(SystemLanguage.Japanese, base.transform.FindChild<UISoulzButton>("MenuButtons/Japan/btnLanguage"));
		foreach (KeyValuePair<SystemLanguage, UISoulzButton> keyValuePair in this.m_languageBtnDic)
		{
			SystemLanguage langType = keyValuePair.Key;
			// Buttons missing from the hierarchy come back null and get no lock state or listener.
			if (!(keyValuePair.Value == null))
			{
				// The table row is looked up by the enum name, so SystemLanguage.Spanish looks up
				// "Spanish" whatever the button's path is called.
				Language data = Container<LanguageManager, Language, string>.GetData(langType.ToString());
				if (data == null || data.Support <= 0)
				{
					keyValuePair.Value.transform.parent.Find("Lock/Glow").gameObject.SetActive(false);
					keyValuePair.Value.transform.parent.Find("Lock/Lock").gameObject.SetActive(true);
					keyValuePair.Value.onClick.AddListener(delegate()
					{
						UIManager.Instance.LogSystemMsg(1200001568);
					});
				}
				else
				{
					keyValuePair.Value.transform.parent.Find("Lock/Glow").gameObject.SetActive(true);
					keyValuePair.Value.transform.parent.Find("Lock/Lock").gameObject.SetActive(false);
					// langType is declared inside the loop, so each listener captures its own
					// button's language.
					keyValuePair.Value.onClick.AddListener(delegate()
					{
						this.OnClick_LanguageType(langType);
					});
				}
			}
		}
		base.transform.FindChild<UISoulzButton>("Confirm/btnArea").onClick.AddListener(delegate()
		{
			this.OnClick_Ok();
		});
		this.isInited = true;
	}

	public override void ShowUI(params object[] _params)
	{
		this.InitOnce();
		base.gameObject.SetActive(true);
		this.m_languageTypePrev = PlayerPrefsManager.Option.GetLanguage();
		this.m_languageType = this.m_languageTypePrev;
		this.OnClick_LanguageType(this.m_languageType);
	}

	/// <summary>
	/// Passes true to SetSelect only for the button whose key matches, so at most one language is
	/// highlighted.
	/// </summary>
	private void OnClick_LanguageType(SystemLanguage _languageType)
	{
		foreach (KeyValuePair<SystemLanguage, UISoulzButton> keyValuePair in this.m_languageBtnDic)
		{
			keyValuePair.Value.SetSelect(_languageType == keyValuePair.Key);
		}
		this.m_languageType = _languageType;
	}

	public void OnClick_Ok()
	{
		// Unknown and an unchanged choice both skip the confirmation popup.
		if (this.m_languageType == SystemLanguage.Unknown || this.m_languageType == this.m_languageTypePrev)
		{
			return;
		}
		string str = TableUtil.GetString(1000014339);
		UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.YesNo, str, delegate(ePopUpAskResult __ask_result)
		{
			if (__ask_result == ePopUpAskResult.Yes)
			{
				// Updated before the reset starts, so pressing Ok again with the same choice does
				// nothing.
				this.m_languageTypePrev = this.m_languageType;
				SoulzMain.Instance.ResetLanguageProcess(this.m_languageType, false, new Action(this.ResetLanguageComplete));
			}
		}, new UIPopUp_AskPanel_General.eOption[0]);
	}

	private void ResetLanguageComplete()
	{
		// IsRestoreLogin is cleared before RestoreLogin is called; its result callback is empty,
		// so success and failure are handled the same here.
		Net.Instance.IsRestoreLogin = false;
		Net.Instance.RestoreLogin(delegate(bool __success)
		{
		});
	}
}
