/*
 * Runs the chat popup on top of a Photon Chat client. The user logs in with the id
 * "nick[tag]@uid", joins one public channel named from a language, a number from 1 to 99 and a
 * short server name, and collects private channels in a list. Sent text gets "@" plus the server
 * time in seconds appended. The parsers split that stamp and the "@uid" parts back off on receipt.
 * Update must pump the client with Service so the listener callbacks run. OnDisconnected
 * reconnects whenever m_chatID is non-empty, so Logout clears it first and ReLogin keeps it. While
 * the full window is closed, new messages can flash in a one-line banner.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

using ExitGames.Client.Photon.Chat;
using Edelweiss.Coroutine;
using TBL;
using ChallengeTable = TBL.ChallengeTable;
using LanguageTable = TBL.LanguageTable;

public class UIPopUp_Chat : UIPopupBase, IChatClientListener
{

	//-------------------------------------------------------------------
	private string m_channelName = null;

	/// <summary>
	/// Authentication user id. PrivateParser strips its length plus one character from private
	/// channel names, and an empty value stops OnDisconnected from reconnecting.
	/// </summary>
	private string m_chatID = null;

	/// <summary>
	/// Names of private channels seen in OnPrivateMessage. The count feeds the whisper badge, and
	/// entries for non-friends are pruned when the whisper tab opens.
	/// </summary>
	private List<string> m_privateChannelList = new List<string>();

	/// <summary>
	/// Current whisper partner shown as the channel label. Together with m_privateUid it forms the
	/// "nick@uid" target of SendPrivateMessage.
	/// </summary>
	private string m_privateNick = null;

	/// <summary>
	/// Whisper partner's uid. Zero means no partner, and private sends are then dropped.
	/// </summary>
	private uint m_privateUid = 0;

	private Text m_ptivateCount;

	/// <summary>
	/// Sorted copy of SoulzData.friend_list that backs the friend scroller. It is rebuilt by
	/// SetFriendsList.
	/// </summary>
	private List<Net.UserData> m_friend_list = new List<Net.UserData>();

	/// <summary>
	/// Created once by Login and reused across reconnects.
	/// </summary>
	public ChatClient chatClient;

	private GameObject	m_selectFriend = null;
	private SoulzScrollerController m_scrolerFriends = null;
	private GameObject	m_noFriends = null;
	private GameObject	m_chatWindow = null;
	private InputField		m_inputField = null;

	private GameObject m_selectChannel = null;
	private InputField	m_selectChannel_InputField = null;
	/// <summary>
	/// Message scroller with two cell prefabs. Type 0 is for other users and type 1 for the local
	/// user, as chosen by GetPrefabType.
	/// </summary>
	private SoulzScrollerController_Multi	m_scroler = null;
	private Text m_channelText = null;

	private Text m_optionBtnName;

	private GameObject		m_OneLineChat = null;
	private Text	m_OneLine_Name = null;
	private Text	m_OneLine_Message = null;
	/// <summary>
	/// Handle of the timer that hides the one-line banner, shared by public and private messages.
	/// </summary>
	private SafeCoroutine m_coroutineOneLine = null;

	/// <summary>
	/// Point at the displayed channel's senders and messages once ShowChannel binds them. Index i
	/// in one matches index i in the other.
	/// </summary>
	public List<string> m_Senders = new List<string>();
	public List<object> m_Messages = new List<object>();
	
	private UISoulzButton m_tab_Normal;
	private UISoulzButton m_tab_Private;
	/// <summary>
	/// True while the whisper tab is active. It steers ShowOptionWindow, sending and message
	/// refresh.
	/// </summary>
	private bool m_private = false;

	private UISoulzButton m_Chat_On;
	private UISoulzButton m_Chat_Off;
	//-------------------------------------------------------------------

	Dictionary<SystemLanguage, UISoulzButton> m_languageBtnDic= new Dictionary<SystemLanguage, UISoulzButton>();
	/// <summary>
	/// Language highlighted in the channel selector. It is only applied when OnClick_ChannelSelect
	/// confirms.
	/// </summary>
	SystemLanguage m_selectLanguageType = SystemLanguage.Unknown;
	/// <summary>
	/// Language of the joined public channel. The selector is pre-highlighted with it when opened.
	/// </summary>
	SystemLanguage m_LanguageType = SystemLanguage.Unknown;
	int m_channelNum = 1;

	bool	is_inited = false;
	/// <summary>
	/// Time.time of the last accepted send, compared with TableUtil.InitData.ChatDelay to throttle
	/// sending.
	/// </summary>
	float	m_sendTime = 0.0f;

	/////////////////////////////////////////////////////////////////////////////////////////////////////////

	public override void InitOnce()
	{
		// ShowUI calls this on every show, so the flag keeps listeners and scrollers from being
		// added twice.
		if (is_inited == true)
			return;

		////////////////////////////////////////////////////////////////
		// 한줄 채팅
		m_OneLineChat = transform.Find("OneLineChat").gameObject;

		m_OneLine_Name = transform.FindChild<Text> ("OneLineChat/UserID");
		m_OneLine_Message = transform.FindChild<Text> ("OneLineChat/Message");
		m_OneLineChat.SetActive (false);

		////////////////////////////////////////////////////////////////
		// 채팅 창
		m_chatWindow = transform.Find("ChatWindow").gameObject;
		m_chatWindow.SetActive(false);
		
		// Tapping the banner opens the full window on the public tab.
		transform.FindChild<UISoulzButton> ("OneLineChat/btnArea").onClick.AddListener (
			() => {
				ShowMainChat(true, false);
			});
		
		transform.FindChild<UISoulzButton> ("ChatWindow/Close_button/btn_Area").onClick.AddListener (
			() => {
				ShowMainChat (false, false);
			});
		
		transform.FindChild<UISoulzButton> ("ChatWindow/InputField/Send/btn_Area").onClick.AddListener (
			() => {
				OnClick_SendMessage ();
			});
		
		m_inputField = transform.FindChild<InputField> ("ChatWindow/InputField");
		// Input is passed through GameUtil.ChangeInputString both while typing and when editing
		// ends.
		m_inputField.onValueChanged.AddListener (
			(text) => {	
				m_inputField.text = GameUtil.ChangeInputString (text);
			});
		
		m_inputField.onEndEdit.AddListener (
			(text) => {
				m_inputField.text = GameUtil.ChangeInputString (text);
			});

		List<GameObject> prefabs = new List<GameObject> ();
		List<float> cell_hegihts = new List<float> ();

		// The order sets the prefab type index: 0 is the cell built with false, 1 the cell built
		// with true, and the heights list follows the same order.
		UICell_ChatMessage ui1 =  SoulzFactory.Instance.CreateUICell_ChatMessage (transform, false);
		prefabs.Add (ui1.gameObject);
		cell_hegihts.Add (ui1.GetComponent<LayoutElement> ().minHeight);

		UICell_ChatMessage ui2 =  SoulzFactory.Instance.CreateUICell_ChatMessage (transform, true);
		prefabs.Add (ui2.gameObject);
		cell_hegihts.Add (ui2.GetComponent<LayoutElement> ().minHeight);
		
		m_scroler = transform.Find ("ChatWindow/Board/Grid").gameObject.AddComponent<SoulzScrollerController_Multi> ();
		m_scroler.Set ( 0, cell_hegihts, prefabs, GetPrefabType, SetCellView);
		
		// The created cells only serve as templates for the scroller, so they are hidden here.
		foreach (var go in prefabs)
		{
			go.SetActive(false); }
		
		////////////////////////////////////////////////////////////////
		// 채널 선택
		m_selectChannel = transform.Find("SelectChannel").gameObject;
		m_selectChannel.SetActive(false);
		
		transform.FindChild<UISoulzButton> ("ChatWindow/Switch/Switch_button/btnArea").onClick.AddListener (
			() => {
				ShowOptionWindow(true);
			});
		
		transform.FindChild<UISoulzButton> ("SelectChannel/Close_button/btn_Area").onClick.AddListener (
			() => {
				ShowOptionWindow (false);
			});
		
		transform.FindChild<UISoulzButton> ("SelectFriend/Close_button/btn_Area").onClick.AddListener (
			() => {
				ShowOptionWindow (false);
			});

		

		m_languageBtnDic.Clear ();
		m_languageBtnDic.Add (SystemLanguage.English, transform.FindChild<UISoulzButton> ("SelectChannel/MenuButtons/English/btnLanguage"));
		m_languageBtnDic.Add (SystemLanguage.Korean, transform.FindChild<UISoulzButton> ("SelectChannel/MenuButtons/Korean/btnLanguage"));
		m_languageBtnDic.Add (SystemLanguage.German, transform.FindChild<UISoulzButton> ("SelectChannel/MenuButtons/German/btnLanguage"));
		m_languageBtnDic.Add (SystemLanguage.French, transform.FindChild<UISoulzButton> ("SelectChannel/MenuButtons/French/btnLanguage"));
		m_languageBtnDic.Add (SystemLanguage.Spanish, transform.FindChild<UISoulzButton> ("SelectChannel/MenuButtons/Spenish/btnLanguage"));
		m_languageBtnDic.Add (SystemLanguage.ChineseSimplified, transform.FindChild<UISoulzButton> ("SelectChannel/MenuButtons/Chinese_SC/btnLanguage"));
		m_languageBtnDic.Add (SystemLanguage.ChineseTraditional, transform.FindChild<UISoulzButton> ("SelectChannel/MenuButtons/Chinese_TC/btnLanguage"));
		m_languageBtnDic.Add (SystemLanguage.Italian, transform.FindChild<UISoulzButton> ("SelectChannel/MenuButtons/Italian/btnLanguage"));
		m_languageBtnDic.Add (SystemLanguage.Japanese, transform.FindChild<UISoulzButton> ("SelectChannel/MenuButtons/Japan/btnLanguage"));

		// Buttons whose language is missing from LanguageTable or has Support of 0 or less are
		// hidden with their parent. Only supported languages get a click listener. langType is
		// copied per iteration so each closure keeps its own language.
		foreach (var kvp in m_languageBtnDic)
		{
			SystemLanguage langType = kvp.Key;
			if (kvp.Value == null)
				continue;
			
			LanguageTable.Language languageTable = LanguageTable.LanguageManager.GetData(langType.ToString());
			if (languageTable == null || languageTable.Support <= 0) {
				kvp.Value.transform.parent.gameObject.SetActive (false);
			} else {
				kvp.Value.transform.parent.gameObject.SetActive (true);
				kvp.Value.onClick.AddListener (
					delegate {
						OnClick_LanguageType (langType);
					});
			}
		}
		
		transform.FindChild<UISoulzButton> ("SelectChannel/MenuButtons/Exit/btnLanguage").onClick.AddListener (
			() => {
				OnClick_ChannelExit();
			});
		
		transform.FindChild<UISoulzButton> ("SelectChannel/InputField/Send/btn_Area").onClick.AddListener (
			() => {
				OnClick_ChannelSelect();
			});

		m_selectChannel_InputField = transform.FindChild<InputField> ("SelectChannel/InputField");

		m_channelText = transform.FindChild<Text> ("ChatWindow/Switch/Text");

		m_optionBtnName = transform.FindChild<Text> ("ChatWindow/Switch/Switch_button/Text");

		m_tab_Normal = transform.FindChild<UISoulzButton> ("ChatWindow/Buttons/Channel/btnArea");
		m_tab_Normal.onClick.AddListener (delegate {
			OnClick_Tab (true);
		});

		m_tab_Private = transform.FindChild<UISoulzButton> ("ChatWindow/Buttons/Whisper/btnArea");
		m_tab_Private.onClick.AddListener (delegate {
			OnClick_Tab (false);
		});

		m_Chat_On = transform.FindChild<UISoulzButton>("ChatWindow/OneLineChatOnOff/On/btnOn");
		m_Chat_On.onClick.AddListener(delegate { 
			OnClick_Chat(true);
		});

		m_Chat_Off = transform.FindChild<UISoulzButton>("ChatWindow/OneLineChatOnOff/Off/btnOff");
		m_Chat_Off.onClick.AddListener(delegate { 
			OnClick_Chat(false);
		});

		m_ptivateCount = transform.FindChild<Text> ("ChatWindow/Buttons/Whisper/Alram/Count_num");
		m_ptivateCount.text = "0";

		////////////////////////////////////////////////////////////////
		// 친구 선택
		m_selectFriend = transform.Find("SelectFriend").gameObject;
		m_selectFriend.SetActive(false);

		m_noFriends = transform.Find("SelectFriend/NoUser").gameObject;

		transform.FindChild<UISoulzButton> ("SelectFriend/Refresh/btn_Area").onClick.AddListener (
			() => {
				RefreshFriends ();
			});

		UICell_ChatFriendList ui_friend01 =  SoulzFactory.Instance.CreateUICell_ChatFriendList (transform);
		m_scrolerFriends = transform.Find ("SelectFriend/Contents").gameObject.AddComponent<SoulzScrollerController> ();
		// The friend scroller takes one prefab and its height truncated to int.
		m_scrolerFriends.Set (0, (int)ui_friend01.GetComponent<LayoutElement> ().minHeight, ui_friend01.gameObject, SetCellView_Friends);
		ui_friend01.gameObject.SetActive (false);

		is_inited = true;
	}

	/// <summary>
	/// Passes the inverse of the choice to the On button and the choice itself to the Off button,
	/// then saves the choice through PlayerPrefsManager.
	/// </summary>
	private void OnClick_Chat(bool _option) {
		m_Chat_On.SetLayoutActive (!_option);
		m_Chat_Off.SetLayoutActive (_option);
		PlayerPrefsManager.Option.SetOneLineChat(_option);
	}
	/// <summary>
	/// _tab true selects the public channel tab and false the whisper tab.
	/// </summary>
	private void OnClick_Tab(bool _tab) {
		m_tab_Normal.SetLayoutActive (!_tab);
		m_tab_Private.SetLayoutActive (_tab);

		m_private = !_tab;

		if (m_private == true) {
			m_optionBtnName.text = TableUtil.GetString (1000000312);

			// Drops private channels whose partner uid, parsed from the name, is no longer in
			// SoulzData.friend_list.
			m_privateChannelList.RemoveAll(
				delegate(string x) {
					uint other_uid;
					string uid;
					PrivateParser(x, out uid, out other_uid);
					return !SoulzData.friend_list.Exists(
						delegate(Net.UserData _user_data) {
							return _user_data.user_uid == other_uid;
						});
				});

			if (m_privateChannelList.Count > 0) {
				string selectChannel = string.Empty;
				// Keeps the current partner if still a friend, otherwise falls back to the first
				// remaining channel. If the partner is a friend but has no channel, Find returns
				// null and ShowChannel empties the view.
				if (m_privateUid <= 0 || !SoulzData.friend_list.Exists(delegate(Net.UserData x) { return x.user_uid == m_privateUid; })) {
					selectChannel = m_privateChannelList[0];
					string nick;
					uint uid;
					PrivateParser(selectChannel, out nick, out uid);
					m_privateNick = nick;
					m_privateUid = uid;
				}
				else {
					selectChannel = m_privateChannelList.Find(delegate(string x) { 
						string nick;
						uint uid;
						PrivateParser(x, out nick, out uid);
						return uid == m_privateUid; });
				}

				ShowChannel(selectChannel);
			}
			else {
				// No private channels left, so the partner is cleared and the list emptied.
				m_privateNick = string.Empty;
				m_privateUid = 0;
				m_scroler.SetCount(0);
			}
		}
		else {
			m_optionBtnName.text = TableUtil.GetString (1000000301);

			ShowChannel(m_channelName);
		}

		UpdateText();
	}

	//-------------------------------------------------------------------
	private void OnClick_ChannelExit() {
		ShowOptionWindow (false);

		foreach (var kvp in m_languageBtnDic)
			kvp.Value.SetSelect (false);

		if (string.IsNullOrEmpty (m_channelName) == false) {
			chatClient.Unsubscribe (new string[]{ m_channelName });
		}

		m_channelName = string.Empty;
		ShowChannel (m_channelName);
		UpdateText ();
	}

	private void OnClick_ChannelSelect() {
		ShowOptionWindow (false);

		int num = 1;
		// A failed parse sets num to 0, so the range check turns bad input into channel 1. For
		// example "abc" gives 0 then 1, "150" gives 1, and "7" stays 7.
		int.TryParse (m_selectChannel_InputField.text, out num);
		if (num < 1 || num > 99)
			num = 1;

		ChangeChannelMain (m_selectLanguageType,  num);
		m_selectChannel_InputField.text = string.Empty;
	}

	private void OnClick_LanguageType(SystemLanguage _languageType) {
		foreach (var kvp in m_languageBtnDic)
			kvp.Value.SetSelect (_languageType == kvp.Key);

		m_selectLanguageType = _languageType;
	}

	//-------------------------------------------------------------------
	private void ShowOptionWindow(bool _active) {
		if (m_private == true) {
			m_selectFriend.SetActive(_active);
			if (_active == true) {
				SetFriendsList ();
				m_scrolerFriends.SetCount (m_friend_list.Count);
				m_noFriends.SetActive (m_friend_list.Count <= 0);

				RefreshFriends ();
			}
		}
		else {
			m_selectChannel.SetActive(_active);
			if (_active == true) {
				OnClick_LanguageType (m_LanguageType);
			}
		}
	}
	//-------------------------------------------------------------------

	private void SetFriendsList() {
		m_friend_list.Clear ();
		m_friend_list.AddRange (SoulzData.friend_list);
		// Friends with an open private channel sort first, then online friends. Returning r minus
		// l puts a 1 before a 0, so l ongoing 0 and r ongoing 1 returns 1 and r goes first.
		// List.Sort is unstable, so ties have no fixed order.
		m_friend_list.Sort (delegate(Net.UserData l, Net.UserData r) {
			int l_ongoing = 0;
			int r_ongoing = 0;
			if (IsOnGoing (l.user_uid))
				l_ongoing = 1;
			if (IsOnGoing (r.user_uid))
				r_ongoing = 1;
			if (r_ongoing == l_ongoing) {
				int l_online = 0;
				int r_online = 0;
				if (l.IsOnline () == true)
					l_online = 1;
				if (r.IsOnline () == true)
					r_online = 1;
				return r_online - l_online;
			}
			return r_ongoing - l_ongoing;
		});
	}

	private void RefreshFriends() {
		// On the response, the sorted copy and the scroller are rebuilt from
		// SoulzData.friend_list.
		Net.Instance.GetFriendList (
			(bool success, Net.GetFriendListAck _find_user_ack)=>{
				SetFriendsList();
				m_scrolerFriends.SetCount (m_friend_list.Count);
				m_noFriends.SetActive (m_friend_list.Count <= 0);
			}
		);
	}

	/// <summary>
	/// Data index 0 maps to the last sender, so the newest message comes first. With 5 senders,
	/// index 0 reads entry 4 and index 4 reads entry 0. Returns 1 only for the local user's uid.
	/// </summary>
	private int GetPrefabType(int _dataIndex) {
		if (m_Senders.Count <= _dataIndex)
			return 0;

		int i = m_Senders.Count - (_dataIndex + 1);
		string sender = m_Senders [i];

		string name;
		uint uid = 0;
		SenderParser (sender, out name, out uid);

		if (SoulzData.mainData.t_user.user_uid == uid)
			return 1;

		return 0;
	}

	private void SetCellView(GameObject _Go, int _dataIndex)
	{
		if (_Go == null) {
			return;
		}

		if (m_Senders == null || m_Senders.Count <= _dataIndex) {
			_Go.SetActive (false);
			return;
		}

		// Same newest-first reversal as GetPrefabType. The message goes through the string
		// overload of MessageParser, which yields a local short time instead of a gap.
		int i = m_Senders.Count - (_dataIndex + 1);

		_Go.SetActive (true);

		string sender = m_Senders[i];

		string name;
		uint uid = 0;
		SenderParser (sender, out name, out uid);

		string message = string.Empty;
		string launguage = string.Empty;
		MessageParser (m_Messages [i].ToString(), out message, out launguage);

		UICell_ChatMessage ui = _Go.GetComponent<UICell_ChatMessage> ();
		ui.SetData (name, message, launguage, uid, OnClick_OpenUserInfo);
	}

	private void SetCellView_Friends(GameObject _Go, int _dataIndex)
	{
		if (_Go == null) {
			return;
		}

		if (m_friend_list.Count <= _dataIndex) {
			_Go.SetActive (false);
			return;
		}

		_Go.SetActive (true);

		Net.UserData user = m_friend_list [_dataIndex];
		bool is_ongoing = IsOnGoing (user.user_uid);

		UICell_ChatFriendList ui = _Go.GetComponent<UICell_ChatFriendList> ();
		ui.SetUserData (user, is_ongoing, OnClick_FriendCell);
	}

	/// <summary>
	/// True when any recorded private channel parses to the given uid.
	/// </summary>
	private bool IsOnGoing(uint _uid) {
		return m_privateChannelList.Exists (
			delegate(string x) {
				string nick;
				uint uid;

				PrivateParser(x, out nick, out uid);
				return uid == _uid;
			});
	}

	//-------------------------------------------------------------------
	private void OnClick_OpenUserInfo(uint _uid) {
		// Ignored while the battle wait panel or a loading UI is active. The profile only opens
		// for another user in the lobby scene, and closing it reopens chat on the same tab.
		if (UIManager.Instance.IsActiveUI<UIBattleWaitPanel> () == true || UIManager.Instance.IsActiveLoadingUI() == true)
			return;

		if (_uid > 0 && _uid != SoulzData.mainData.t_user.user_uid && SoulzMain.IsActiveScene (SceneName.lobby)) {
			UIPopUp_UserInfoNew.ShowUIHelper (_uid, (Net.FindUserInfo __data) => {
				ShowMainChat (true, true);
			});
		}
	}

	private void OnClick_FriendCell(Net.UserData _userData) {

		// Builds the partner nick as "nick[tag]", the same shape Login uses for chat ids, so the
		// send target becomes "nick[tag]@uid".
		m_privateNick = string.Format ("{0}[{1}]", _userData.nick, _userData.tag);
		m_privateUid = _userData.user_uid;
		UpdateText ();
		m_selectFriend.SetActive (false);

		string channel = m_privateChannelList.Find (
			delegate(string x) {
				string nick;
				uint uid;
				PrivateParser (x, out nick, out uid);
				return uid == _userData.user_uid;
			});

		// Without an existing channel for this friend the list is emptied. The first whisper sent
		// creates the channel through OnPrivateMessage.
		if (string.IsNullOrEmpty (channel) == true) {
			m_scroler.SetCount (0);
		} else {
			ShowChannel (channel);
		}
	}

	private void OnClick_SendMessage() {
		// Sends are refused within ChatDelay seconds of the previous accepted send.
		if (Time.time - m_sendTime < TableUtil.InitData.ChatDelay) {
			// You can't send often. Please try again later
			UIManager.Instance.LogSystemMsg(1000000317);

			return;
		}

		if (chatClient == null || chatClient.State == ChatState.Disconnected)
		{
			// A missing or disconnected client reports the same system message and goes back
			// through ShowUIHelper, which reaches Login via ShowUI.
			UIManager.Instance.LogSystemMsg(1000000317);
			ShowUIHelper ();
			return;
		}

		string message = GameUtil.ChangeInputString (m_inputField.text);

		if (string.IsNullOrEmpty(message) == true) {
			return;
		}

		// The throttle timestamp is set before the censor coroutine finishes, and the input is
		// cleared right away without waiting for it.
		m_sendTime = Time.time;

		Util.StartSafeCoroutine(this, GameUtil.coCensorBadWordsSend(message, (string result)=>{

			string utc = SoulzData.ServerTimeSeconds.ToString ();
			// Appends the send time so receivers can strip it and measure age. "hi@you" sent at
			// 5000 becomes "hi@you@5000", and the parsers remove only the last "@" segment.
			result = result + "@" + utc;

			// send message
			if (m_private == true) {
				// A private send with no partner uid is dropped.
				if (m_privateUid > 0) {
					chatClient.SendPrivateMessage ( m_privateNick+"@"+ m_privateUid, result, false);
				}
			} else {
				chatClient.PublishMessage (m_channelName, result, false);
			}
		}));

		

		// reset text
		m_inputField.text = "";

	}

	/////////////////////////////////////////////////////////////////////////////////////////////////////////

	//-------------------------------------------------------------------
	public static void ShowUIHelper()
	{
        // Does nothing while the chat content is locked by ContentsManager.
        if (ContentsManager.Instance.IsLocked(eTitleMenuID.Chat))
        {
            return;
        }

		UIManager.Instance.ShowUI_N<UIPopUp_Chat>();
	}

	public override void ShowUI (params object[] _params)
	{
		// Widgets must be found before the base show and OnClick_Tab touch them. The id set here
		// is replaced by Login's "nick[tag]@uid" form.
		InitOnce ();
		base.ShowUI (_params);

		OnClick_Tab (true);

		string nName = SoulzData.mainData.t_user.nick;
		string uid = SoulzData.mainData.t_user.user_uid.ToString ();
		m_chatID = nName + "@" + uid;
		m_privateNick = string.Empty;
		m_privateUid = 0;

		Login ();
	}

	public void ShowMainChat(bool _open = true, bool _keepTab = false)
	{
		// A dead connection is revived by showing the popup again through ShowUIHelper.
		if (chatClient == null || chatClient.State == ChatState.Disconnected) {
			ShowUIHelper ();
		}

		m_chatWindow.SetActive(_open);
		m_OneLineChat.SetActive (false);

		if (_open == true) {
			if (_keepTab == true) {
				// Passing !m_private re-applies the tab that is already active.
				OnClick_Tab (!m_private);
			}
			else {
				OnClick_Tab (true);
			}
		}

		// The on/off buttons are synced from SoulzMain.s_onelineChat each time.
		m_Chat_On.SetLayoutActive (!SoulzMain.s_onelineChat);
		m_Chat_Off.SetLayoutActive (SoulzMain.s_onelineChat);
	}

	public override void HideUI ()
	{
		// Only the full window is hidden. The client stays connected and the banner can still
		// appear.
		ShowMainChat (false);
	}

	//-------------------------------------------------------------------
	public void Login() {
		string nName = SoulzData.mainData.t_user.nick;
		string userTag = SoulzData.mainData.t_user.tag;
		string uid = SoulzData.mainData.t_user.user_uid.ToString ();
		m_chatID = string.Format ("{0}[{1}]@{2}", nName, userTag, uid);
		// Clearing the channel makes OnConnected take the language from player prefs and forces
		// ChangeChannelMain to subscribe.
		m_channelName = string.Empty;

		if (chatClient == null) {
			chatClient = new ChatClient (this);
			// The client is built once with a 200-message limit and then reused for later
			// connects.
			chatClient.MessageLimit = 200;
		}
		// Connects with the chat AppId, app version "1.0" and m_chatID as the user id.
		chatClient.Connect(ChatSettings.Instance.AppId, "1.0", new AuthenticationValues(m_chatID));
	}

	public void ReLogin() {
		string nName = SoulzData.mainData.t_user.nick;
		string userTag = SoulzData.mainData.t_user.tag;
		string uid = SoulzData.mainData.t_user.user_uid.ToString ();
		m_chatID = string.Format ("{0}[{1}]@{2}", nName, userTag, uid);

		ShowOptionWindow (false);
		ShowMainChat (false, false);
	
		m_friend_list.Clear ();
		m_privateChannelList.Clear();
		m_Senders.Clear ();
		m_Messages.Clear ();

		// With a client present, Disconnect leads to OnDisconnected, and since m_chatID was just
		// set that calls Login. Without a client, Login runs directly.
		if (chatClient != null) {
			chatClient.Disconnect();
		} else {
			Login();
		}

		UpdateText ();
	}

	public void Logout() {
		// Cleared first so the OnDisconnected that follows does not log back in.
		m_chatID = string.Empty;

		ShowOptionWindow (false);
		ShowMainChat (false, false);

		m_friend_list.Clear ();
		m_privateChannelList.Clear();
		m_Senders.Clear ();
		m_Messages.Clear ();

		if (chatClient != null)
			chatClient.Disconnect();

		UpdateText ();
	}

	public void ChangeChannelMain(SystemLanguage _languageType, int _num) {
		// Skips only when both language and number match and a channel is actually joined.
		if (m_LanguageType == _languageType && m_channelNum == _num) {
			if (string.IsNullOrEmpty (m_channelName) == false) {
				return;
			}
		}

		m_LanguageType = _languageType;
		m_channelNum = _num;

		var ej_serverName = GameUtil.ToShortServerName (Net.Instance.serverName.ToString ());
		// The enum concatenates by its name, so English, channel 3 and a short server name "xx"
		// give "English3xx".
		ChangeChannel (m_LanguageType + m_channelNum.ToString () + ej_serverName, false);
		UpdateText ();
	}

	private void UpdateText() {

		// The whisper badge counts recorded private channels, not unread messages.
		m_ptivateCount.text = m_privateChannelList.Count.ToString ();

		if (m_private == true) {
			m_channelText.text = m_privateNick;
		}
		else {
			if (string.IsNullOrEmpty (m_channelName) == true) {
				m_channelText.text = string.Empty;
			}
			else {
				LanguageTable.Language languageTable = LanguageTable.LanguageManager.GetData(m_LanguageType.ToString());

				if (languageTable != null) {
					// Labels the public channel with the table format string, filled with the
					// language name and channel number.
					m_channelText.text = string.Format (
						TableUtil.GetString (1000000302), //"{0} 서버 {1}" 
						languageTable.LanguageName, m_channelNum
					);
				} else {
					m_channelText.text = string.Empty;
				}
			}
		}
	}

	public void ChangeChannel(string channelName, bool _isFirst = false) {
		// _isFirst allows resubscribing to the channel already held.
		if (channelName.Equals (m_channelName) == true && _isFirst == false) {
			return;
		}

		// The old channel is left before the new one is joined, so only one public channel is
		// subscribed at a time.
		if (string.IsNullOrEmpty (m_channelName) == false) {
			chatClient.Unsubscribe (new string[]{ m_channelName });
		}

		m_channelName = channelName;
		// Subscribes and asks for up to 20 messages of history.
		chatClient.Subscribe(new string[]{ m_channelName }, 20);
	}

	public void ShowChannel(string channelName) {
		
		// An empty name or a channel the client does not hold shows an empty list.
		if (string.IsNullOrEmpty(channelName))
		{
			m_scroler.SetCount (0);
			return;
		}

		ChatChannel channel = null;
		bool found = this.chatClient.TryGetChannel(channelName, out channel);
		if (!found)
		{
			m_scroler.SetCount (0);
			return;
		}

		// The view binds to the channel's own sender and message lists. The scroller count comes
		// from the sender count.
		m_Senders = channel.Senders;
		m_Messages = channel.Messages;
		m_scroler.SetCount (m_Senders.Count, true);
	}

	/// <summary>
	/// Reports whether a screen point falls inside the full chat window while it is visible, tested
	/// against the UI camera.
	/// </summary>
	public bool GetPointOver(Vector2 _point) {
		
		var ui_camera = SoulzMain.Instance.GetUICamera ();

		if (m_chatWindow != null && m_chatWindow.gameObject.activeSelf == true) {
			
			if (RectTransformUtility.RectangleContainsScreenPoint (
				    m_chatWindow.GetRectTransform (), _point, ui_camera) == true)
				return true;
		}
			
		return false;
	}

	// 로그아웃시 처리
	public void OnApplicationQuit()
	{
		// Logout clears m_chatID, so quitting does not trigger a reconnect.
		Logout ();
	}

	public void Update() {
		if (this.chatClient != null) {
			// Service drives the Photon Chat connection and dispatches the listener callbacks, so
			// without it no message or state callback arrives.
			this.chatClient.Service();
		}
	}


	//-------------------------------------------------------------------

	public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message)
	{
		// Maps Photon debug levels onto Unity's error, warning and plain logs.
		if (level == ExitGames.Client.Photon.DebugLevel.ERROR) {
			Debug.LogError(message);
		}
		else if (level == ExitGames.Client.Photon.DebugLevel.WARNING) {
			Debug.LogWarning(message);
		}
		else {
			Debug.Log(message);
		}
	}

	public void OnChatStateChange(ChatState state)
	{
		Debug.Log ("OnChatStateChange");
	}

	public void OnConnected()
	{
		Debug.Log ("OnConnected");

		// After Login the channel name is empty, so the language comes from player prefs and the
		// stored channel number is kept.
		if (string.IsNullOrEmpty (m_channelName) == true) {
			m_selectLanguageType = PlayerPrefsManager.Option.GetLanguage ();
		}

		ChangeChannelMain (m_selectLanguageType, m_channelNum);
		chatClient.SetOnlineStatus(ChatUserStatus.Online);
	}

	public void OnDisconnected()
	{
		Debug.Log ("OnDisconnected");

		// Any disconnect while m_chatID is set triggers an immediate Login.
		if (string.IsNullOrEmpty (m_chatID) == false) {
			Login ();
		}
	}

	public void OnGetMessages(string channelName, string[] senders, object[] messages)
	{
		// When any messages for the selected channel are received (can be called when selecting a channel with pending messages, too)
		Debug.Log ("OnGetMessages");
		// Only the joined public channel is handled here. The open window on the public tab
		// refreshes the list, while a closed window may show the banner.
		if (channelName.Equals (m_channelName) == true) {
			// 채팅창이 열려 있으면..
			if (m_chatWindow.activeInHierarchy == true && m_private == false) {
				ShowChannel (m_channelName);
			} else if (m_chatWindow.activeInHierarchy == false && SoulzMain.s_onelineChat == true) {
				// 배틀이 아니면 한줄채팅 출력
				if (SoulzMain.GetActiveScene () == SceneName.battleNet && BattleNet.Instance != null && BattleNet.Instance.IsSingleMode () == true) {
					// No banner in a single-mode battle whose challenge is of Basic type.
					int nChallengeTid = BattleNet.Instance.GetChallengeTid ();
					var challengeData = ChallengeTable.ChallengeManager.GetData (nChallengeTid);
					if (DataTableExtention.ModeTypeToEnum (challengeData) == eSingleModeType.Basic)
						return;
				}

				// 한줄채팅 출력
				string nName = senders[senders.Length - 1];
				string message_org = (string)messages [messages.Length - 1];

				string nick;
				uint user_uid;

				SenderParser(nName, out nick, out user_uid);

				string message = string.Empty;
				int nTimeGap = 0;

				MessageParser(message_org, out message, out nTimeGap);

				// Messages more than 10 seconds old by server time are not shown. Stamped at 5000
				// and received at 5015 gives a gap of 15, which is skipped.
				if (nTimeGap > 10)
				{
					return;
				}

				m_OneLine_Name.text = nick;
				m_OneLine_Message.text = message;

				// The banner text is set but not shown for the user's own messages.
				if (user_uid == SoulzData.mainData.t_user.user_uid)
					return;

				m_OneLineChat.SetActive(true);
				// Shows the banner and hides it after 5 seconds, using the handle shared with
				// private messages.
				this.WaitCoroutineUnique(ref m_coroutineOneLine, 5f, ()=>
				{
					m_OneLineChat.SetActive(false);
				});
			}
		}
	}

	public void OnPrivateMessage(string sender, object message_org, string channelName)
	{
		uint targetUid;
		// Every private channel is recorded, even one whose partner is not a friend, and the badge
		// is updated.
		if (m_privateChannelList.Contains (channelName) == false) {
			m_privateChannelList.Add (channelName);
			UpdateText ();
		}

		string nick;
		PrivateParser (channelName, out nick, out targetUid);
		bool is_scouter = SoulzData.friend_list.Exists(
			delegate(Net.UserData x) { 
				return x.user_uid == targetUid; 
			});
		// Messages from non-friends stop here after being recorded.
		if (is_scouter == false)
			return;

		// 채팅창이 열려 있으면..
		if (m_chatWindow.activeInHierarchy == true && m_private == true && targetUid == m_privateUid) {
			ShowChannel (channelName);
		} 
		else if (m_chatWindow.activeInHierarchy == false && SoulzMain.s_onelineChat == true) {
			// 배틀이 아니면 한줄채팅 출력
			if (SoulzMain.GetActiveScene () == SceneName.battleNet && BattleNet.Instance != null && BattleNet.Instance.IsSingleMode () == true) {
				int nChallengeTid = BattleNet.Instance.GetChallengeTid ();
				var challengeData = ChallengeTable.ChallengeManager.GetData (nChallengeTid);
				if (DataTableExtention.ModeTypeToEnum (challengeData) == eSingleModeType.Basic)
					return;
			}

			string user_name;
			uint user_uid;

			SenderParser(sender, out user_name, out user_uid);

			string message = string.Empty;
			int nTimeGap = 0;

			MessageParser((string)message_org, out message, out nTimeGap);


			// Same 10-second staleness cut and own-message rule as public messages.
			if (nTimeGap > 10)
			{
				return;
			}

			m_OneLine_Name.text = user_name;
			m_OneLine_Message.text = message;

			if (user_uid == SoulzData.mainData.t_user.user_uid)
				return;

			m_OneLineChat.SetActive(true);
			this.WaitCoroutineUnique(ref m_coroutineOneLine, 5f, ()=>
			{
				m_OneLineChat.SetActive(false);
			});
		}
	}

	public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
	{
		Debug.Log(string.Format("OnStatusUpdate {0} {1} {2} {3}", user, status, gotMessage, message));
	}

	public void OnSubscribed(string[] channels, bool[] results)
	{
		Debug.Log ("OnSubscribed");
		foreach(string channel in channels) {
			if (channel.Equals (m_channelName) == true) {
				ShowChannel (m_channelName);
			}
		}
	}

	public void OnUnsubscribed(string[] channels)
	{
	}

	public void PrivateParser(string _channel, out string _userName, out uint _uid) {
		// Removes the own chat id plus one separator character and parses the rest as "nick@uid".
		// With id "Me[1]@7", channel "Me[1]@7:You[2]@9" yields "You[2]" and 9. A name shorter than
		// that makes String.Remove throw.
		string nickUID = _channel.Remove (0, m_chatID.Length + 1);
		SenderParser (nickUID, out _userName, out _uid);
	}

	public void SenderParser(string _sender, out string _userName, out uint _uid) {
		// 닉네임, 닉네임[805] or 805 or nickUID
		string[] parser = _sender.Split (new char[]{ '@' });
		_userName = parser [0];
		_uid = 0;

		if (parser.Length > 1) {
			string uid = parser [parser.Length - 1];
			uint.TryParse (uid, out _uid);
			_userName = _sender.Remove (_sender.Length - (uid.Length + 1));
		}
	}

	public void MessageParser(string _message_org, out string _message, out string _timeString) {

		// Strips the last '@' segment as a Unix time in seconds and formats it as local short
		// time. "hi@" has an empty tail, which parses as 0, and leaves "hi".
		string[] parser = _message_org.Split (new char[]{ '@' });
		_message = _message_org;
		_timeString = string.Empty;

		if (parser.Length > 1) {
			string utcString = parser [parser.Length - 1];
			int utc = 0;
			int.TryParse (utcString, out utc);
				
			_timeString = Util.ConvertFromUnixTimestamp(utc).ToLocalTime().ToShortTimeString();
			_message = _message_org.Remove (_message_org.Length - (utcString.Length + 1));
		}
	}

	public void MessageParser(string _message_org, out string _message, out int _timeGap) {

		// Gap is server seconds now minus the stamp. A message with no '@' keeps gap 0 and so is
		// never treated as stale.
		string[] parser = _message_org.Split (new char[]{ '@' });
		_message = _message_org;
		_timeGap = 0;

		if (parser.Length > 1) {
			string utcString = parser [parser.Length - 1];
			int utc = 0;
			int.TryParse (utcString, out utc);

			_timeGap = SoulzData.ServerTimeSeconds - utc;

			_message = _message_org.Remove (_message_org.Length - (utcString.Length + 1));
		}
	}
}
