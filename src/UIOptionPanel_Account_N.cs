/*
 * Drives the account page of the options screen. ShowUI fills the page with the player's tag,
 * nickname, account ID and symbol-hero image, and switches between the login and logout buttons
 * depending on whether the account is a guest. Most menu buttons first ping the game server and
 * continue only if the ping succeeds; if it fails, a network-unstable popup is shown instead. The
 * account-reset dialog is a lazily loaded part: OnLoadedPart wires its buttons, and OnClick_Reset
 * withdraws the account only after the player re-types a random six-digit code and confirms.
 */
using System;
using TBL;
using TBL.DataTable;
using TBL.LanguageTable;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Action = System.Action;

public class UIOptionPanel_Account_N : UIBase
{
	private GameObject m_Login;

	private GameObject m_Logout;

	private Image m_heroImage;

	/// <summary>
	/// Symbol-hero selection popup, created once in InitOnce and told to call UpdateEmoticon when
	/// the selection changes.
	/// </summary>
	private UISimbolHero m_simbolHeroChange;

	private Text m_hiveID;

	private Text m_nick;

	private Text m_tag;

	/// <summary>
	/// Root of the "Reset" part; stays null until OnLoadedPart receives "Reset", so every other use
	/// checks it first.
	/// </summary>
	private GameObject m_reset;

	/// <summary>
	/// Confirmation code shown in the reset dialog, regenerated each time the dialog opens and
	/// compared against the player's typed input.
	/// </summary>
	private int randomNumber;

	private bool isInited;

	/// <summary>
	/// Looks up child objects by fixed hierarchy paths and attaches the button listeners once; the
	/// isInited guard stops repeated ShowUI calls from adding duplicate listeners.
	/// </summary>
	public override void InitOnce()
	{
		if (this.isInited)
		{
			return;
		}
		this.m_Login = base.transform.Find("MenuGrid/Hive").gameObject;
		this.m_Logout = base.transform.Find("MenuGrid/Logout").gameObject;
		this.m_heroImage = base.transform.FindChild<Image>("UserInfo/SimbolHero/HeroImg/HeroImg");
		base.transform.FindChild<UISoulzButton>("UserInfo/SimbolHero/Change/btnArea").onClick.AddListener(new UnityAction(this.OnClick_ChangeEmotion));
		base.transform.FindChild<UISoulzButton>("Reset_button/btn_Area").onClick.AddListener(delegate()
		{
			this.OnClick_ResetView();
		});
		base.transform.FindChild<UISoulzButton>("MenuGrid/Logout/btnArea").onClick.AddListener(new UnityAction(this.OnClick_Logout));
		base.transform.FindChild<UISoulzButton>("MenuGrid/Hive/btnArea").onClick.AddListener(new UnityAction(this.OnClick_Login));
		base.transform.FindChild<UISoulzButton>("MenuGrid/Galrarex/btnArea").onClick.AddListener(new UnityAction(this.OnClick_HiveHome));
		base.transform.FindChild<UISoulzButton>("MenuGrid/TermofService/btnArea").onClick.AddListener(new UnityAction(this.OnClick_Terms));
		base.transform.FindChild<UISoulzButton>("MenuGrid/Inquiry/btnArea").onClick.AddListener(new UnityAction(this.OnClick_Inquiry));
		base.transform.FindChild<UISoulzButton>("UserInfo/TagID/Copy/btnArea").onClick.AddListener(new UnityAction(this.OnClick_TagCopy));
		base.transform.FindChild<UISoulzButton>("UserInfo/Nick/Change/btnArea").onClick.AddListener(new UnityAction(this.OnClick_ChangeNick));
		base.transform.FindChild<UISoulzButton>("UserInfo/MoreInfo/btnArea").onClick.AddListener(new UnityAction(this.OnClick_MoreInfo));
		this.m_hiveID = base.transform.FindChild<Text>("UserInfo/HiveID/HiveID_text");
		this.m_hiveID.text = string.Empty;
		// The three text fields below are filled with account data in ShowUI, so any
		// UITextLocalize component on them is removed here.
		if (this.m_hiveID.GetComponent<UITextLocalize>() != null)
		{
			Util.DestoryComponent(this.m_hiveID.GetComponent<UITextLocalize>());
		}
		this.m_nick = base.transform.FindChild<Text>("UserInfo/Nick/Nick_text");
		this.m_nick.text = string.Empty;
		if (this.m_nick.GetComponent<UITextLocalize>() != null)
		{
			Util.DestoryComponent(this.m_nick.GetComponent<UITextLocalize>());
		}
		this.m_tag = base.transform.FindChild<Text>("UserInfo/TagID/TagID_text");
		this.m_tag.text = string.Empty;
		if (this.m_tag.GetComponent<UITextLocalize>() != null)
		{
			Util.DestoryComponent(this.m_tag.GetComponent<UITextLocalize>());
		}
		// The popup is instantiated under a sibling root of this panel's parent rather than under
		// the panel itself; passing false to SetParent keeps the prefab's local layout.
		Transform parent = base.transform.parent.Find("UIPopUp_SimbolHeroSelect_root");
		GameObject gameObject = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UIPopUp_SimbolHeroSelect");
		gameObject.transform.SetParent(parent, false);
		this.m_simbolHeroChange = gameObject.AddComponent<UISimbolHero>();
		this.m_simbolHeroChange.SetChagetAction(new Action(this.UpdateEmoticon));
		this.m_simbolHeroChange.gameObject.SetActive(false);
		this.isInited = true;
	}

	public override void ShowUI(params object[] _params)
	{
		this.InitOnce();
		base.gameObject.SetActive(true);
		// Uses Unity's object truth test, which also treats a destroyed object as false; the reset
		// part may not be loaded yet.
		if (this.m_reset)
		{
			this.m_reset.SetActive(false);
		}
		this.m_simbolHeroChange.HideUI();
		// A guest gets the login button, a non-guest the logout button; exactly one of the two is
		// active.
		if (SoulzData.hiveData.IsGuest())
		{
			this.m_Login.SetActive(true);
			this.m_Logout.SetActive(false);
		}
		else
		{
			this.m_Login.SetActive(false);
			this.m_Logout.SetActive(true);
		}
		this.m_tag.text = SoulzData.mainData.t_user.tag;
		this.m_nick.text = SoulzData.mainData.t_user.nick;
		if (SoulzData.hiveData.IsGuest())
		{
			// A guest has no profile identifier, so the field shows the localized guest label
			// followed by the vid in parentheses.
			this.m_hiveID.text = TableUtil.GetString(eStringID.ACCOUNT_HIVE_GUEST) + "(" + SoulzData.hiveData.vid + ")";
		}
		else
		{
			this.m_hiveID.text = SoulzData.hiveData.MyProfile_Identifier;
		}
		this.UpdateEmoticon();
	}

	private void OnClick_ChangeEmotion()
	{
		this.m_simbolHeroChange.ShowUI(new object[0]);
	}

	public void UpdateEmoticon()
	{
		// Looks up the Emotion row by the user's selected emoticon id and shows its symbol-hero
		// sprite from the CardHeroQuick atlas; called from ShowUI and from the popup's change
		// callback.
		Emotion value = Container<EmotionManager, Emotion, int>.map[SoulzData.mainData.t_user.select_emoticon];
		this.m_heroImage.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.CardHeroQuick, value.SimbolHeroImage);
	}

	private void OnClick_ChangeNick()
	{
		// The nickname label is refreshed from user data only when the popup reports Success; any
		// other result leaves the old text.
		UIPopUp_AskPanel_Nick.ShowUIHelper_With_Payment(delegate(UIPopUp_AskPanel_Nick.eAskResult _result)
		{
			if (_result == UIPopUp_AskPanel_Nick.eAskResult.Success)
			{
				this.m_nick.text = SoulzData.mainData.t_user.nick;
			}
		});
	}

	private void OnClick_MoreInfo()
	{
		UIPopUp_UserInfoNew.ShowUIHelper(SoulzData.mainData.t_user.user_uid, null);
	}

	private void OnClick_TagCopy()
	{
		// Copies the user tag to the system clipboard, then shows a system message.
		UniPasteBoard.SetClipBoardString(SoulzData.mainData.t_user.tag);
		UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001544));
	}

	private void OnClick_Logout()
	{
		// Server ping, then a yes/no confirmation, then logout; the scene changes to login only
		// after the logout callback runs.
		Net.Instance.SendPingToSoulzServer(delegate(bool __success2)
		{
			if (!__success2)
			{
				UIPopUp_NetworkUnstable.ShowUIHelper(TableUtil.GetString(eStringID.NETWORK_UNSTABLE) + " 00023");
				return;
			}
			string str = TableUtil.GetString(eStringID.WANT_TO_LOGOUT);
			UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.YesNo, str, delegate(ePopUpAskResult __ask_result)
			{
				if (__ask_result == ePopUpAskResult.Yes)
				{
					// In the editor the logout goes through Net directly; on devices it goes
					// through NewHiveManager, and the scene changes only if that call reports
					// success.
					if (Application.isEditor)
					{
						Net.Instance.Logout(delegate
						{
							SoulzMain.Instance.ChangeScene(SceneName.login);
						});
					}
					else
					{
						NewHiveManager.Instance.Logout(delegate(bool __success)
						{
							if (__success)
							{
								SoulzMain.Instance.ChangeScene(SceneName.login);
							}
						});
					}
				}
			}, new UIPopUp_AskPanel_General.eOption[0]);
		});
	}

	private void OnClick_Login()
	{
		// Opens the account-link popup only after a successful server ping.
		Net.Instance.SendPingToSoulzServer(delegate(bool __success)
		{
			if (!__success)
			{
				UIPopUp_NetworkUnstable.ShowUIHelper(TableUtil.GetString(eStringID.NETWORK_UNSTABLE) + " 00022");
				return;
			}
			UIPopUp_AskPanel_Hive.ShowUIHelper(null);
		});
	}

	private void OnClick_Terms()
	{
		Net.Instance.SendPingToSoulzServer(delegate(bool __success)
		{
			if (!__success)
			{
				UIPopUp_NetworkUnstable.ShowUIHelper(TableUtil.GetString(eStringID.NETWORK_UNSTABLE) + " 00021");
				return;
			}
			NewHiveManager.Instance.ShowTerms();
		});
	}

	private void OnClick_HiveHome()
	{
		Net.Instance.SendPingToSoulzServer(delegate(bool __success)
		{
			if (!__success)
			{
				UIPopUp_NetworkUnstable.ShowUIHelper(TableUtil.GetString(eStringID.NETWORK_UNSTABLE) + " 00010");
				return;
			}
			NewHiveManager.Instance.ShowHiveDialog(global::hive.HiveDialogType.HOME);
		});
	}

	private void OnClick_Inquiry()
	{
		Net.Instance.SendPingToSoulzServer(delegate(bool __success)
		{
			if (!__success)
			{
				UIPopUp_NetworkUnstable.ShowUIHelper(TableUtil.GetString(eStringID.NETWORK_UNSTABLE) + " 00010");
				return;
			}
			NewHiveManager.Instance.ShowHiveDialog(global::hive.HiveDialogType.INQUIRY);
		});
	}

	public override void OnLoadedPart(string str)
	{
		base.OnLoadedPart(str);
		// Only the "Reset" part has extra wiring; other part names are handled only by the base
		// class.
		if (str == "Reset")
		{
			this.m_reset = base.transform.Find("Reset").gameObject;
			base.transform.FindChild<UISoulzButton>("Reset/Close_button/btnArea").onClick.AddListener(delegate
			{
				this.OnClick_ResetClose();
			});
			base.transform.FindChild<UISoulzButton>("Reset/MenuGrid/Reset/btnArea").onClick.AddListener(delegate
			{
				this.OnClick_Reset();
			});
			base.transform.FindChild<UISoulzButton>("Reset/MenuGrid/Cancel/btnArea").onClick.AddListener(delegate
			{
				this.OnClick_ResetCancel();
			});
		}
	}

	private void OnClick_ResetView()
	{
		// m_reset is assigned only in OnLoadedPart("Reset"), so the part has to be loaded before
		// the lines below can use it.
		if (this.partLoadList.Contains("Reset"))
		{
			this.LoadPart("Reset");
		}
		this.m_reset.SetActive(true);
		// Moving it to the last sibling draws the dialog on top of the panel's other children.
		this.m_reset.transform.SetAsLastSibling();
		// The float range is inclusive at both ends and the cast truncates, so the code is always
		// a six-digit number from 100000 to 999999.
		this.randomNumber = (int)UnityEngine.Random.Range(100000f, 999999f);
		base.transform.FindChild<Text>("Reset/ResetInfo/KeyCode_Num").text = this.randomNumber.ToString();
	}

	private void OnClick_ResetClose()
	{
		if (this.m_reset)
		{
			this.m_reset.SetActive(false);
		}
	}

	private void OnClick_Reset()
	{
		string text = base.transform.FindChild<Text>("Reset/ResetInfo/InputField/Text").text;
		int num = 0;
		// An empty or non-numeric input leaves num at 0, which can never equal the six-digit code,
		// so the mismatch message is shown.
		if (text != string.Empty)
		{
			int.TryParse(text, out num);
		}
		// Example: the code shown is 482913 and the player types "482913", which parses to 482913
		// and opens the final yes/no withdraw confirmation.
		if (num == this.randomNumber)
		{
			UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.YesNo, TableUtil.GetString(1200003106), delegate(ePopUpAskResult ask_result)
			{
				if (ask_result == ePopUpAskResult.Yes)
				{
					Net.Instance.Withdraw(delegate
					{
						// After the withdraw call completes, chat is logged out if the chat popup
						// exists, the session is marked expired and the game returns to the login
						// scene.
						UIPopUp_Chat ui_N = UIManager.Instance.GetUI_N<UIPopUp_Chat>();
						if (ui_N != null)
						{
							ui_N.Logout();
						}
						AliveManager.Instance.SetState(eAliveState.ExpiredSession);
						SoulzMain.Instance.ChangeScene(SceneName.login);
					});
				}
			}, new UIPopUp_AskPanel_General.eOption[0]);
		}
		else
		{
			UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.Ok, TableUtil.GetString(1200003105), null, new UIPopUp_AskPanel_General.eOption[0]);
		}
	}

	private void OnClick_ResetCancel()
	{
		if (this.m_reset)
		{
			this.m_reset.SetActive(false);
		}
	}
}
