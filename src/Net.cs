/*
 * Wraps the lobby HTTP calls of the game client. Each public method builds a request object,
 * serializes it with SoulzJson and starts a coroutine through Util.StartSafeCoroutine. Most
 * requests go through Send; Sysmsg instead uses _SendBest against askServerUrl. Every reply is
 * parsed into an ack: ERRORCODE 0 updates the shared SoulzData model and the UI and then runs the
 * caller's callback, while any other code usually goes to OnErrorHandler. Sysmsg must succeed
 * first, because it fills lobbyServerUrl, which Login requires. Login or LoginWithHive then keeps
 * its request for SetLanguage and Withdraw, and calls InitLoginSuccess to seed the session state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using Newtonsoft.Json;
using hive;

public partial class Net : MonoBehaviour {
	/// <summary>
	/// Holds the most recent sysmsg reply; Sysmsg assigns it before checking ERRORCODE, so it holds
	/// error replies too.
	/// </summary>
	public Net
	.SysMsgAck	m_SysMsgAck = null;

	// 나중에 사용자가 본인과 남을 구별할 수 있게 하기 위한 용도
	public static uint user_uid = 0;

	public ServerName	serverName
	= ServerName.syvolin_nas;
	/// <summary>
	/// Base address that Sysmsg appends "game/sysmsg" to; the lobby and battle addresses come from
	/// that reply rather than from here.
	/// </summary>
	public string	askServerUrl
	= "http://askserver.example:8889/";
	/// <summary>
	/// Empty until a successful Sysmsg reply; Login shows a notice and returns without sending
	/// while it is still empty.
	/// </summary>
	public string	lobbyServerUrl	= string.Empty;
	public string	battleServerUrl	= string.Empty;
	/// <summary>
	/// In-memory copies of the credentials; GetUserID and GetUserPassword fill them lazily from
	/// PlayerPrefsManager, and the setters write both places.
	/// </summary>
	public string	m_userid	= string.Empty;
	public string	m_passwd	= string.Empty;

	/// <summary>
	/// Client version that Sysmsg sends; Login sends full_version instead.
	/// </summary>
	public string	version		= string.Empty;

	public const float	CONNECT_TIMEOUT = 20.0f;
	public const float	REQUEST_TIMEOUT = 60.0f;
	
	/// <summary>
	/// The last login request of each kind, kept after sending. SetLanguage edits it, and Withdraw
	/// reads its identity fields, preferring the hive request when both are set.
	/// </summary>
	LoginReq		loginReq		= null;
	LoginWithHiveReq	loginHiveReq	= null;
	/// <summary>
	/// True while a ReqBattle request is in flight; the reply callback clears it on both success
	/// and error, so repeat calls in the meantime return without sending.
	/// </summary>
	bool			m_isSendReqBattle	= false;
	bool			sendAliveReq		= false;

	public bool		IsRestoreLogin;
	
	public GetAliveAck		last_alive_ack		= new GetAliveAck();
	
	Dictionary<
		string,
		string
	> session_ident = new Dictionary<
		string,
		string
	>();
	
	StringBuilder	send_log =
	new StringBuilder();
	
	StringBuilder	reply_log =
	new StringBuilder();
	
	[SerializeField]
	List<string>	m_webPacketList =
	new List<string>();

	List<RewardData>	rewards =
	new List<RewardData>();
	
	/// <summary>
	/// Resolves through the SoulzMain singleton, not a static field of this class, and yields null
	/// whenever SoulzMain.Instance is null. Methods here that read Instance.lobbyServerUrl or
	/// Instance.version therefore read the Net that SoulzMain returns.
	/// </summary>
	public static Net	Instance
	{
		get {
			var	main	= SoulzMain.Instance;

			if( main == null ) {
				return	( null );
			}
			else {
				return	( main.GetNet() );
			}
		}
	}

	public uint test_friend_uid;
	
	/// <summary>
	/// Reads the stored id only when the cached value is null or empty. If the stored value is also
	/// empty, the cache stays empty and the store is read again on the next call.
	/// </summary>
	public string GetUserID() {
		if (string.IsNullOrEmpty(m_userid)) {
			m_userid	= PlayerPrefsManager.GetID();
		}
		return	( m_userid );
	}
	/// <summary>
	/// Writes the persistent store as well, so a later GetUserID in a new session returns the same
	/// id.
	/// </summary>
	public void SetUserId( string user_id )
	{
		m_userid	= user_id;
		PlayerPrefsManager.SetID( m_userid );
	}
	public string GetUserPassword() {
		if (string.IsNullOrEmpty(m_passwd)) {
			m_passwd	= PlayerPrefsManager.GetPW();
		}
		return	( m_passwd );
	}
	public void SetUserPassword( string user_pw )
	{
		m_passwd	= user_pw;
		PlayerPrefsManager.SetPW( m_passwd );
	}
	
	/// <summary>
	/// Shared success path of Login and LoginWithHive. The ack becomes SoulzData.mainData before
	/// anything else, because the following steps, such as the time-base init using user_grade,
	/// read from mainData. It then starts the friend, hottime and limited-item requests and sets up
	/// the alive state.
	/// </summary>
	private void InitLoginSuccess(LoginAck _loginAck)
	{
		SoulzData.mainData						= _loginAck;
		UIManager.Instance.m_show_soul_gold		= _loginAck.t_user.soul_gold;
		UIManager.Instance.m_show_soul_stone	= _loginAck.t_user.soul_stone;
		SoulzData.ServerTime					= _loginAck.server_time;

		SoulTimeBaseListener.Instance.Init( SoulzData.mainData.t_user.user_grade );

		// 맨처음 접속한 사람은 db에서 리턴해주는 uid로 자신을 구별함.
		m_userid = GetUserID();
		m_passwd = GetUserPassword();
		// user_uid is static, so the uid from this ack is visible to every instance and static
		// caller.
		user_uid = _loginAck.t_user.user_uid;

		login_hash	= _loginAck.login_hash;

		// 처음 가입한 사람은 자동으로 친구리스트에 update가 일어나야 함.
		GetFriendList( null );
		RequestFriendList( null );

		// The Event notification is raised only when the hottime list is non-null, has at least
		// one entry and GetHotTime finds an ANY entry.
		GetHottimeData( ()=>{
			var	hotTimes	= SoulzData.hottime_list;
			if(
				( hotTimes != null )
			&&	( hotTimes.Count > 0 )
			&&	( SoulzData.GetHotTime( DefineValue.HotTime.ANY ) != null )
			) {
				NotifyManager.Instance.SetNotify( eNotifyType.Event );
			}
		} );
		GetLimitedItems();
		// Alive tracking is initialised and set to AliveNormal before AliveStateReq runs.
		InitAlive();
		AliveManager.Instance.SetState( eAliveState.AliveNormal );

		AliveStateReq();

		SoulzMain.Instance.NotificationInit();
		
		ContentsManager.Instance.Init();
		
		BlurBehind.SetPause( false );
		
		BattleNet.Instance.m_needLastCid = false;

		if( SoulzMain.s_onelineChat ) {
			UIPopUp_Chat.ShowUIHelper();
		}
	}

	/** @return google/apple/editor/unknown */
	public string GetStoreName()
	{
		// Only Android and iOS players and the Windows and macOS editors are mapped; any other
		// platform, such as a desktop standalone build, returns "unknown". Login sends this value
		// as market_name.
		if( Application.platform == RuntimePlatform.Android ) {
			return	( "google" );
		}
		if( Application.platform == RuntimePlatform.IPhonePlayer ) {
			return	( "apple" );
		}
		if(
			( Application.platform == RuntimePlatform.WindowsEditor  )
		||	( Application.platform == RuntimePlatform.OSXEditor	 )
		) {
			return	( "editor" );
		}
		return	( "unknown" );
	}

	/// <summary>
	/// Looks up the language table by the enum's name, so SystemLanguage.Korean uses the key
	/// "Korean". Nothing is sent here: it only rewrites isoCode in the saved request, and loginReq
	/// wins over loginHiveReq when both exist. An unknown language, or no saved request, changes
	/// nothing.
	/// </summary>
	public void SetLanguage( SystemLanguage _langType )
	{
		TBL.LanguageTable.Language	findLanguage
		= TBL.Container<TBL.LanguageTable.LanguageManager, TBL.LanguageTable.Language, string>.GetData( _langType.ToString() );
		
		if( findLanguage == null ) {
			return;
		}
		if( loginReq != null ) {
			loginReq.language = findLanguage.isoCode;
		} else if( loginHiveReq != null ) {
			loginHiveReq.language = findLanguage.isoCode;
		}
	}
	
	public void Login( Action<bool> callback )
	{
		// The callback is not invoked on this early return.
		if( Instance.lobbyServerUrl == string.Empty ) {
			LoginController.Instance.SetNotifyText
			(
				TableUtil.GetString(eStringID.NOT_REPLYED_FROM_SERVER)
			);
			return;
		}

		// The stored option is an enum value whose ToString() is the key for the language table
		// lookup.
		var selected_lang_idx	= PlayerPrefsManager.Option.GetLanguage();
		var selected_lang     = TBL.Container<TBL.LanguageTable.LanguageManager, TBL.LanguageTable.Language, string>.GetData
		(
			selected_lang_idx.ToString()
		);

		LoginReq	url_text = new LoginReq();
		url_text.userid	= GetUserID();
		url_text.passwd	= GetUserPassword();
		url_text.language = selected_lang.isoCode;
		url_text.device_name = SystemInfo.deviceName;
		url_text.device_model = SystemInfo.deviceModel;
		url_text.os_version = GetOsVersion ();
		url_text.market_name = Instance.GetStoreName();
		url_text.version = Instance.full_version;
		// The local UTC offset in whole minutes, for example 540 for UTC+9 and -210 for UTC-3:30.
		url_text.local_time_offset_min = (int)System.DateTimeOffset.Now.Offset.TotalMinutes;

		// hive login시 재로그인에 사용할 req를 저장
		loginReq = url_text;

		string json_send_text = SoulzJson.ToJson(url_text);

		// On ERRORCODE 0, InitLoginSuccess runs before callback(true); on any other code,
		// OnErrorHandler runs before callback(false). The callback may be null here.
		Util.StartSafeCoroutine(this, Send("game/Login", json_send_text, (string result) => {
			LoginAck login_ack = SoulzJson.FromJson <LoginAck>(result);

			if (login_ack.ERRORCODE == 0)
			{
				InitLoginSuccess(login_ack);

				if (callback != null)
				{
					callback(true);
				}
			}
			else
			{
				OnErrorHandler(login_ack);
				
				if (callback != null)
				{
					callback(false);
				}
			}
		}
		));
	}
	
	/// <summary>
	/// Unlike Login, errors bypass OnErrorHandler and go to the caller as (false, code, message);
	/// success passes (true, 0, empty). The callback must not be null.
	/// </summary>
	public void LoginWithHive(LoginWithHiveReq req, Action<bool, int, string> callback)
	{
		// hive login시 재로그인에 사용할 req를 저장
		loginHiveReq = req;

		string json_send_text = SoulzJson.ToJson(req);

		Util.StartSafeCoroutine(this, Send("game/LoginWithHive", json_send_text, (string result) => {
			LoginAck login_ack = SoulzJson.FromJson <LoginAck>(result);

			if (login_ack.ERRORCODE == 0) {
				InitLoginSuccess(login_ack);
				
				callback(true, 0, string.Empty);
			}
			else {
				callback(false, login_ack.ERRORCODE, login_ack.ERRORMSG);
			}
		}
		));
	}

	/// <summary>
	/// Sends a bare ReqBase. The callback runs only on success and must not be null there; failures
	/// go to OnErrorHandler with no callback.
	/// </summary>
	public void Logout(Action callback)
	{
		ReqBase	logout_req = new ReqBase();


		string json_send_text = SoulzJson.ToJson(logout_req);

		Util.StartSafeCoroutine(this, Send("auth/Logout", json_send_text, (string result) => {
			AckBase	logout_ack = SoulzJson.FromJson <AckBase>(result);

			if (logout_ack.ERRORCODE == 0)
			{
				callback();
			}
			else
			{
				OnErrorHandler(logout_ack);
			}
		}
		));
	}
	
	/// <summary>
	/// First server call of a session. The os field is "ios" only on the iPhone player; every other
	/// platform, editors included, sends "android". The callback's bool means "patch needed", not
	/// success: it is false both on success and on ordinary errors.
	/// </summary>
	[SerializeField]
	public void Sysmsg
	(
	  	string			_server_name,
	  	string			_hive_did,
		Action<bool>	_callback
	)
	{
		SysMsgReq	sysmsg_req = new SysMsgReq();
		sysmsg_req.version = Instance.version;
		sysmsg_req.server_name	= _server_name;
		sysmsg_req.hive_did	= _hive_did;
		if( Application.platform == RuntimePlatform.IPhonePlayer ) {
			sysmsg_req.os = "ios";
		}
		else {
			sysmsg_req.os = "android";
		}
		
		var	json_send_text		= SoulzJson.ToJson(sysmsg_req);
		string showurl		= askServerUrl + "game/sysmsg";
		Util.StartSafeCoroutine
		(
			this,
			_SendBest(
				showurl,
				json_send_text,
			(string result)=>{
				SysMsgAck	sysmsg_ack = SoulzJson.FromJson <SysMsgAck>(result);
				m_SysMsgAck = sysmsg_ack;

				var	needPatch	= false;

				// On success the lobby and battle addresses are stored for later calls. On mobile
				// platforms a non-empty server_id is also passed to the hive Configuration.
				if (sysmsg_ack.ERRORCODE == 0) {
					// 최신 버전이면 true
					lobbyServerUrl		= sysmsg_ack.lobbyServerUrl;
					battleServerUrl		= sysmsg_ack.battleServerUrl;

					needPatch	= false;
					if( Application.isMobilePlatform ) {
						if( string.IsNullOrEmpty(sysmsg_ack.server_id) == false )
						{
							Configuration.setServerId( sysmsg_ack.server_id );
						}
					}

					_callback(needPatch);
				}
				else {
					// Error 4 means an update is required. The loading panel is hidden and an Ok
					// popup is shown that opens update_url when answered, and _callback(true)
					// below runs right away without waiting for that answer.
					if (sysmsg_ack.ERRORCODE == 4) {
						// 최신버전이 아니면 false
						UILoadingPanel.HideUIHelper();
						
						needPatch	= true;
						
						string messageNeedUpdate
						=
						TableUtil.GetServerErrorMessage
						(
							sysmsg_ack.ERRORCODE,
							sysmsg_ack.ERRORMSG
						);

						UIPopUp_AskPanel_General.ShowUIHelper
						(
							UIPopUp_AskPanel_General.eOpenType.Ok,
							messageNeedUpdate,
							( ePopUpAskResult __ask_result )
							=> {
				   				Application.OpenURL(sysmsg_ack.update_url);
							}
						);
					}
					else {
						// Any other error code goes to the shared handler and reports false, the
						// same value the success path reports.
						needPatch	= false;
						OnErrorHandler(sysmsg_ack);
					}

					_callback(needPatch);
				}
			}
			)
		);
	}
	
	/// <summary>
	/// The ack reaches the callback on both paths, after OnErrorHandler on failure; the callback
	/// must not be null.
	/// </summary>
	public void SelectInfo(string _vid1, string _vid2, Action<bool, SelectInfoAck> _callback)
	{
		SelectInfoReq	req = new SelectInfoReq();
		req.vid1	= _vid1;
		req.vid2	= _vid2;
		
		string json_send_text = SoulzJson.ToJson(req);
		
		Util.StartSafeCoroutine(this, Send("game/selectInfo", json_send_text, (string result) => {
			SelectInfoAck	ack = SoulzJson.FromJson<SelectInfoAck>(result);
			
			if (ack.ERRORCODE == 0) {
				_callback(true, ack);
			}
			else {
				OnErrorHandler (ack);
				_callback(false, ack);
			}
		}));
	}
	
	public void SaveTutorialStep(long _tutorial_step, Action<bool> _callback) {
		SaveTutorialStepReq req = new SaveTutorialStepReq();

		// The step travels as a hex string produced by Util.Int64ToHexString, and the reply's step
		// uses the same string form.
		req.tutorial_step		= Util.Int64ToHexString(_tutorial_step);

		string json_send_text	= SoulzJson.ToJson(req);
		
		Util.StartSafeCoroutine(this, Send("auth/SaveTutorialStep", json_send_text, (string result) => {
			SaveTutorialStepAck	ack = SoulzJson.FromJson<SaveTutorialStepAck>(result);
			
			if (ack.ERRORCODE == 0) {
				// An empty step in the reply leaves the local value alone, but the unlock update
				// and UI refresh below still run on every success.
				if( string.IsNullOrEmpty(ack.tutorial_step) ) {
				}
				else {
					SoulzData.mainData.t_user.tutorial_step = ack.tutorial_step;
				}
				ContentsManager.Instance.UpdateNewUnlocked();
				UIManager.Instance.ManagedRefresh();
				if( _callback != null ) {
					_callback
					(
						true
					);
				}
			}
			else {
				OnErrorHandler (ack);
				if( _callback != null ) {
					_callback
					(
						false
					);
				}
			}
		}
		));
	}
	
	/// <summary>
	/// Uses the cached or stored credentials. Success shows a popup only; no callback is taken.
	/// </summary>
	public void Register () {
		RegisterReq	url_text = new RegisterReq();
		url_text.userid	= GetUserID();
		url_text.passwd	= GetUserPassword();

		string json_send_text = SoulzJson.ToJson(url_text);

		Util.StartSafeCoroutine(this, Send("game/Register", json_send_text, (string result) => {
			AckBase	reg_ack = SoulzJson.FromJson <AckBase>(result);

			if (reg_ack.ERRORCODE == 0)
			{
				string message = TableUtil.GetString(eStringID.SUCCESS_REGISTER);

				UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.Ok, message);
			}
			else
			{
				OnErrorHandler(reg_ack);
			}
		}
		));
	}

	/// <summary>
	/// Defaults to account_type 1 with the stored credentials. A saved hive login overrides this
	/// with vid, uid and type 2; otherwise a saved plain login supplies its own userid and passwd.
	/// </summary>
	public void Withdraw (Action callback) {
		WithdrawReq	url_text = new WithdrawReq();

		url_text.account_type	= 1; // 전화번호

		//default
		url_text.userid	= GetUserID();
		url_text.passwd	= GetUserPassword();
	
		// hive 라면 vid, uid 등록
		if (loginHiveReq != null)
		{
			url_text.vid		= loginHiveReq.vid;
			url_text.uid		= loginHiveReq.uid;
			url_text.account_type	= 2; // hive
		}
		else if (loginReq != null)
		{
			url_text.userid	= loginReq.userid;
			url_text.passwd	= loginReq.passwd;
			url_text.account_type	= 1; // 전화번호
		}
		
		string json_send_text = SoulzJson.ToJson(url_text);
		
		// 응답이 오기 전에 조작할 경우 블록을 걸어야 하기 때문에 탈퇴 성공시까지 세션만료 처리함
		eAliveState	backupAliveState = AliveManager.Instance.GetState(); 
		// The previous state is captured above. On error it is restored below; on success the
		// session stays expired and the stored account is reset.
		AliveManager.Instance.SetState(eAliveState.ExpiredSession); 

		Util.StartSafeCoroutine(this, Send("auth/Withdraw", json_send_text, (string result) => {
			AckBase	ack = SoulzJson.FromJson <AckBase>(result);

			if (ack.ERRORCODE == 0)
			{
				PlayerPrefsManager.ResetAccount(); // 회원 탈퇴 하고 난후 계정 초기화
				// With no callback, success shows the default popup; with one, the callback
				// replaces the popup.
				if (callback == null)
				{
					string message = TableUtil.GetString(eStringID.SUCCESS_WITHDRAW);
					UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.Ok, message);
				}
				else {
					callback ();
				}
			}
			else
			{
				AliveManager.Instance.SetState(backupAliveState); 
				OnErrorHandler(ack);
			}
		}
		));
	}

	/// <summary>
	/// The deck returned by the server is inserted, or replaces the local entry with the same uid.
	/// The callback runs only on success.
	/// </summary>
	public void AddDeck(string deck_name, string deck_cards, Action callback = null) {
		AddDeckReq	req = new AddDeckReq();
		req.name	= deck_name;
		req.cards	= deck_cards;

		string json_send_text = SoulzJson.ToJson(req);

		Util.StartSafeCoroutine(this, Send("auth/AddDeck", json_send_text, (string result) => {
			AddDeckAck	ack = SoulzJson.FromJson <AddDeckAck>(result);

			if (ack.ERRORCODE == 0)
			{
				if (SoulzData.mainData.t_deck
					.ContainsKey(ack.deck.uid) == false
				)
				{
					SoulzData.mainData.t_deck
						.Add(ack.deck.uid, ack.deck);
				}
				else
				{
					SoulzData.mainData.t_deck[ack.deck.uid
						] = ack.deck;
				}

				callback?.Invoke
				(
				);
			}
			else
			{
				OnErrorHandler(ack);
			}
		}
		));
	}

	/// <summary>
	/// The reply carries no deck, so the local deck is patched with the name and cards that were
	/// sent, but only if FindDeckFromUID finds it. The callback receives false after OnErrorHandler
	/// on error.
	/// </summary>
	public void UpdateDeck(ulong _deck_uid, string _name, string _deck_cards, Action<bool> callback = null) {
		AddDeckReq req = new AddDeckReq();
		req.deck_uid	= _deck_uid;
		req.name		= _name;
		req.cards		= _deck_cards;

		string json_send_text = SoulzJson.ToJson(req);

		Util.StartSafeCoroutine(this, Send("auth/UpdateDeck", json_send_text, (string result) => {
			AckBase ack = SoulzJson.FromJson <AckBase>(result);

			if (ack.ERRORCODE == 0)
			{
				Net.DeckData	deckData2 = FindDeckFromUID(_deck_uid);
				if( deckData2 != null ) {
					deckData2.name = _name;
					deckData2.cards = _deck_cards;
				}

				if( callback != null ) {
					callback( true );
				}
			}
			else
			{
				OnErrorHandler(ack);
				if( callback != null ) {
					callback( false );
				}
			}

		}));
	}
	
	/// <summary>
	/// Reuses AddDeckReq with only deck_uid set, and takes no callback.
	/// </summary>
	public void DelDeck(uint deck_uid) {
		AddDeckReq	req = new AddDeckReq();
		req.deck_uid	= deck_uid;

		string json_send_text = SoulzJson.ToJson(req);

		Util.StartSafeCoroutine(this, Send("auth/DelDeck", json_send_text, (string result) => {
			AckBase ack = SoulzJson.FromJson <AckBase>(result);

			if (ack.ERRORCODE == 0)
			{
				// 로컬 저장된 정보는 서버 재시작후 로그인하면 지워진 정보가 떨어져 나가게 되어서 온전함.
			}
			else
			{
				OnErrorHandler(ack);
			}

		}));
	}

	/// <summary>
	/// Returns with no request and no callback while a battle request is pending, while BattleNet
	/// is in Connect, or while it is Connected but its battle has not started.
	/// </summary>
	public void ReqBattle(ulong deck_uid, BattleNetMode battle_mode, int clan_battle, Action<bool, ulong, AckBase> callback = null) {
		if (m_isSendReqBattle) {
			return;
		}

		if( BattleNet.Instance.m_ClientState ==
			BattleNet.ClientState.Connect ) {
			return;
		}
		if( BattleNet.Instance.m_ClientState == BattleNet.ClientState.Connected &&
			!BattleNet.Instance.m_IsStartBattle) {
			return;
		}

		m_isSendReqBattle = true;
		// The replay flag is cleared before the request goes out, whatever the reply turns out to
		// be.
		BattleNet.Instance.m_saveReplay = false;

		BattleReq req = new BattleReq();
		req.deck_uid		= deck_uid;
		req.battle_mode		= battle_mode.ToString();
		req.clan_battle		= clan_battle;

		string json_send_text = SoulzJson.ToJson(req);
		Util.StartSafeCoroutine(this, Send("auth/ReqBattle", json_send_text, (string result) => {
			ReqBattleAck	ack = SoulzJson.FromJson <ReqBattleAck>(result);

			if (ack.ERRORCODE == 0)
			{
				// MMR and ladder grade are copied only when the reply's ladder_grade is positive.
				if (ack.ladder_grade > 0)
				{
					SoulzData.mainData.t_user.mmr = ack.mmr;
					SoulzData.mainData.t_user.ladder_grade = ack.ladder_grade;
				}
				
				if (callback != null)
				{
					callback(true, deck_uid, ack);
				}
			}
			else
			{
				if (callback != null)
				{
					callback(false, deck_uid, ack);
				}

				OnErrorHandler(ack);
			}

			m_isSendReqBattle = false;
		}));
	}

	/// <summary>
	/// Temple uses the SHOP_4 timer and clears its stored unlock flag; every other market uses
	/// SHOP_1. A free refresh is refused while the timer runs: with 30 seconds left and neither
	/// currency flag set, it returns before sending and the callback never runs.
	/// </summary>
	public void ReqUpdateShop(eMarketID market_id, bool _use_soul_stone, bool _use_soul_time, float _updateDelay, Action callback) {
		// 결점을 보완한 패치안 20161205: sync를 맞추기 위한 update
		float	remainSecondsTimeBase = 0;
		if( market_id == eMarketID.Temple ) {
			PlayerPrefsManager.ClearUnLockTemple();
			remainSecondsTimeBase = GameUtil.GetRemainSeconds( eSoulTimeBaseUseType.SHOP_4 );
		}
		else {
			remainSecondsTimeBase = GameUtil.GetRemainSeconds( eSoulTimeBaseUseType.SHOP_1 );
		}
		if( remainSecondsTimeBase > 0 && !_use_soul_stone && !_use_soul_time ) {
			return;
		}
		
		// Skill and Special requests are sent as the Item market.
		if( market_id == eMarketID.Skill || market_id == eMarketID.Special ) {
			market_id	= eMarketID.Item;
		}
		
		UpdateShopReq req					= new UpdateShopReq();
		req.market_id						= (int)market_id;
		req.use_soul_stone					= (_use_soul_stone)? 1:0;
		req.use_soul_time					= (_use_soul_time)? 1:0;

		var	json_send_text = SoulzJson.ToJson(req);

		Util.StartSafeCoroutine(this, Send("auth/UpdateShop", json_send_text, (string result) => {
			UpdateShopAck	ack = SoulzJson.FromJson <UpdateShopAck>(result);

			if (ack.ERRORCODE == 0)
			{
				SoulzData.SetSoulStone( ack.soul_stone );

				// Slots 1 to 4 are all replaced from the reply, whichever market was refreshed.
				SoulzData.mainData.t_shop[1]	= ack.shop_item1;
				SoulzData.mainData.t_shop[2]	= ack.shop_item2;
				SoulzData.mainData.t_shop[3]	= ack.shop_item3;
				SoulzData.mainData.t_shop[4]	= ack.shop_item4;

				SoulzData.SetShopResetTime( ack.market_id, ack.shop_reset_time );
				SoulzData.SetSoulTimeBase( ack.soul_time_base, ack.soul_time_extra );
				
				// The UI refresh waits _updateDelay seconds, while the callback below runs at
				// once, before that refresh.
				this.WaitCoroutine
				(
					_updateDelay,
					()=>
					{
						UIManager.Instance.ManagedRefresh();
					}
				);				
				
				if( callback != null ) {
					callback();
				}
			}
			else
			{
				OnErrorHandler(ack);
			}
		}
		));
	}

	/// <summary>
	/// Returns silently for card_uid 0. The skill index is the slot's enum value plus one, so a
	/// value of 0 becomes index 1; results outside 1 to 3 are dropped in ReqUpgradeSkill.
	/// </summary>
	public void ReqUpgradeSkillWrapper(ulong card_uid, eHeroSlotIndex _hero_slot_index, UpgradeSkill_Delegate callback)
	{
		if( card_uid == 0		) {
			return;
		}
		
		int	_skill_index	= ( int )_hero_slot_index + 1;

		ReqUpgradeSkill(card_uid, _skill_index, callback);
	}
	
	/// <summary>
	/// Sends only indices 1, 2 and 3. On success, the skill's tid and level are copied from the
	/// local card before AddCard applies the changed card, so the callback gets the values from
	/// before the upgrade.
	/// </summary>
	void ReqUpgradeSkill(ulong card_uid, int skill_index, UpgradeSkill_Delegate callback)
	{
		// 기본 방어 코드
		bool	invalid_indexRangeExcepted	= ( skill_index == 1 )
										||	( skill_index == 2 )
										||	( skill_index == 3 )
											;
		bool	invalidSkillIndex			= !invalid_indexRangeExcepted;
		{
			if( invalidSkillIndex )
			{
				return;
			}
		}
		
		var	req
		=	new Net.upgradeSkillReq();
		req.card_uid	= card_uid;
		req.skill_index	= skill_index;
		
		var	json_send_text
		=	SoulzJson.ToJson( req );

		Util.StartSafeCoroutine(this, Send("auth/upgradeSkill", json_send_text, (string result) => {
			upgradeSkillAck	ack = SoulzJson.FromJson <upgradeSkillAck>(result);

			if (ack.ERRORCODE == 0)
			{
				Net.CardData	card_data = SoulzData.FindCard(card_uid);
				
				int		skill_tid	= 0;
				int		skill_level	= 0;
				if (skill_index == 1) {					
					skill_tid	= card_data.skill1_tid;
					skill_level	= card_data.skill1_level;
				}
				else if (skill_index == 2) {
					skill_tid	= card_data.skill2_tid;
					skill_level	= card_data.skill2_level;
				}
				else if (skill_index == 3) {
					skill_tid	= card_data.skill3_tid;
					skill_level	= card_data.skill3_level;
				}

				SoulzData.SetSoulGold( ack.soul_gold );

				SoulzData.AddCard(ack.changed_card);
				SoulzData.SetItem(ack.change_item);
				SoulzData.SetItem(ack.essence_item);

				UIManager.Instance.ManagedRefresh();

				callback(ack, skill_index, skill_tid, skill_level);
			}
			else
			{
				OnErrorHandler(ack);
				// The input delay is cleared only on failure; on success the callback is left to
				// handle it.
				InputDelayManager.Instance.ClearDelay();
			}
		}
		));
	}
	
	/// <summary>
	/// item_level is read before AddCard applies the reply, so the callback receives the level from
	/// before the upgrade. The callback must not be null on success.
	/// </summary>
	public void ReqUpgradeItem
	(
		ulong									card_uid	,
		Action<upgradeItemAck, int> callback
	)
	{
		upgradeItemReq req			= new upgradeItemReq();
		req.card_uid				= card_uid;

		string json_send_text = SoulzJson.ToJson(req);
		
		Util.StartSafeCoroutine(this, Send("auth/upgradeItem", json_send_text, (string result) =>
		{
			upgradeItemAck	ack = SoulzJson.FromJson <upgradeItemAck>(result);
			
			if (ack.ERRORCODE == 0)
			{
				Net.CardData	card_data	= SoulzData.FindCard(card_uid);
				
				int	item_level	= card_data.item_level;

				SoulzData.SetSoulGold( ack.soul_gold );

				SoulzData.AddCard(ack.changed_card);
				SoulzData.SetItem(ack.change_item);
				SoulzData.SetItem(ack.essence_item);

				UIManager.Instance.ManagedRefresh();

				callback(ack, item_level);
			}
			else
			{
				OnErrorHandler(ack);
				InputDelayManager.Instance.ClearDelay();
			}
		}
		));
	}

	// 상점 리뉴얼에 따라 덱카드 획득, 스킬 레벨업 없어짐
	// -> 아이템 상점이 모든 상점을 대표하도록 변경
	public void ReqBuyShopItem(int shop_index, eMarketID market_id, int buy_tier, int buy_count, Action<BuyShopItemAck> callback)
	{
		BuyShopItemReq req		= new BuyShopItemReq();
		req.buy_tier			= buy_tier;
		req.shop_index			= shop_index;
		req.market_id			= (int)market_id;
		req.buy_count			= buy_count;

		string json_send_text	= SoulzJson.ToJson(req);

		Util.StartSafeCoroutine(this, Send("auth/BuyShopItem", json_send_text, (string result) => {
			BuyShopItemAck	ack = SoulzJson.FromJson <BuyShopItemAck>(result);

			if (ack.ERRORCODE == 0)
			{
				// Every model update runs in AddExp's continuation, so currencies, items and the
				// shop slot change only after the experience step completes.
				SoulzData.AddExp(ack.add_exp, ()=>{

					SoulzData.SetSoulGold( ack.soul_gold );
					SoulzData.SetSoulStone( ack.soul_stone );
					SoulzData.mainData.t_user.soul_medal = ack.soul_medal;
					
					SoulzData.SetItem( ack.piece_items );
					SoulzData.AddCard( ack.hero_info );

					// Only the bought slot of the given market is replaced, indexed by the market
					// id and shop_index.
					SoulzData.mainData.t_shop[( int )market_id][shop_index] = ack.shop_buy_item;
					SoulzData.mainData.t_user.shop_buy_count				= ack.shop_buy_count;
					if( market_id == eMarketID.Temple ) {
						LobbyArrowManager.BuyNewHero();
					}
					if( market_id == eMarketID.Special ) {
						NotifyManager.Instance.SetNotify( eNotifyType.Inven );
					}

					UIManager.Instance.ManagedRefresh();

					// When the bought item is an item box it is opened at once through UseItem,
					// and the callback runs from UseItem's completion whether or not that
					// succeeded.
					if( DefineValue.IsItemBoxTid( ack.piece_items.tid ) ) {
						UseItem
						(
							ack.piece_items.tid	,
							0,
							0,
							null,
							( bool __success )
							=> {
								if( callback != null ) {
									callback
									(
										ack
									);
								}
							}
						);
					}
					else {
						if( callback != null ) {
							callback(ack);
						}
					}
				});
			}
			else
			{
				OnErrorHandler(ack);
				
				// 덱 카드 상점 오픈 시간 변경
				if( 186 == ack.ERRORCODE ) {
					SoulzData.SetShopResetTime( ( int )market_id, 0 );
				}
				
				if( callback != null ) {
					callback(ack);
				}
			}
		}
		));
	}
	
	/// <summary>
	/// Only altar indices 2 and 3 change state: state becomes 1 and the card slot is cleared. Any
	/// other index updates only the soul stone count. The callback runs on success only.
	/// </summary>
	public void ReqTrainOpen( int train_number, Action callback ) {
		TrainOpenReq req		= new TrainOpenReq();
		req.altar_index			= train_number;

		string json_send_text	= SoulzJson.ToJson(req);

		Util.StartSafeCoroutine(this, Send("auth/ReqTrainOpen", json_send_text, (string result) => {
			TrainOpenAck	ack = SoulzJson.FromJson <TrainOpenAck>(result);

			if (ack.ERRORCODE == 0)
			{
				SoulzData.SetSoulStone( ack.soul_stone );

				if( ack.train_altar_index == 2 ) {
					SoulzData.mainData.t_train.card_uid2	= 0;
					SoulzData.mainData.t_train.state2		= 1;
				}
				else if( ack.train_altar_index == 3 ) {
					SoulzData.mainData.t_train.state3		= 1;
					SoulzData.mainData.t_train.card_uid3	= 0;
				}

				UIManager.Instance.ManagedRefresh();
				
				if( callback != null ) {
					callback();
				}
			}
			else
			{
				OnErrorHandler(ack);
				
			}
		}
		));
	}
	
	/// <summary>
	/// Altar contents and state are taken from the reply, and the train popups are reset before the
	/// refresh. The callback gets the reply's altar index on failure too.
	/// </summary>
	public void ReqTrainStart(ulong card_uid, int altar_index, Action<bool, int> callback) {
		var	req
		=	new Net.TrainReq();
		req.card_uid	= card_uid;
		req.altar_index	= altar_index;

		var	json_send_text = SoulzJson.ToJson(req);

		Util.StartSafeCoroutine(this, Send("auth/ReqTrainStart", json_send_text, (string result) => {
			var	ack
			=	SoulzJson.FromJson <Net.TrainStartAck>(result);

			if( ack.ERRORCODE == 0 ) {
				SoulzData.SetTrainAltar
				(
					ack.train_altar_index	,
					ack.train_altar_uid		,
					ack.train_altar_time	,
					ack.piece_cnt
				);
				SoulzData.SetTrainState
				(
					ack.train_altar_index	,
					ack.train_state
				);
				
				UIManager.Instance.ResetUIActive_TrainPopups();
				UIManager.Instance.ManagedRefresh();
				
				if( callback != null ) {
					callback( true, ack.train_altar_index );
				}
			}
			else {
				OnErrorHandler(ack);

				if( callback != null ) {
					callback( false, ack.train_altar_index );
				}
			}
		}
		));
	}
	
	/// <summary>
	/// The card uid comes from the locally stored altar slot, not from the caller. Inside the
	/// AddExp continuation, a shallow copy taken before training_cnt changes is passed as the
	/// "before" card. The altar is then emptied with zeros, and the callback must not be null.
	/// </summary>
	public void ReqTrainEnd(int altar_index, bool use_stone, bool use_time, Action<Net.CardData, Net.CardData, Net.ItemData> callback) {
		TrainReq req						= new TrainReq();
		req.card_uid						= SoulzData.GetTrainAltarUid( ( eTrainSlotNumber )altar_index );
		req.altar_index						= altar_index;
		req.use_soul_stone					= (use_stone)? 1:0;
		req.use_soul_time					= (use_time)? 1:0;

		string json_send_text = SoulzJson.ToJson(req);

		Util.StartSafeCoroutine(this, Send("auth/ReqTrainEnd", json_send_text, (string result) => {
			TrainEndAck	ack = SoulzJson.FromJson <TrainEndAck>(result);

			if (ack.ERRORCODE == 0)
			{
				SoulzData.AddExp(ack.add_exp, ()=>{

					int		r_train_altar_index		= ack.train_altar_index;
					int		r_soul_stone			= ack.soul_stone;

					Net.CardData	r_changed_card			= SoulzData.FindCard( ack.card_uid );
					Net.CardData	r_changed_card_before	= r_changed_card.ShallowCopy();
					r_changed_card.training_cnt	= ack.card_training_cnt;

					SoulzData.SetTrainState( r_train_altar_index, ack.train_state );

					SoulzData.IncItem( ack.get_item );
					SoulzData.SetSoulTimeBase( ack.soul_time_base, ack.soul_time_extra );
					SoulzData.SetSoulStone( r_soul_stone );

					SoulzData.SetTrainAltar( r_train_altar_index, 0, 0, 0 );

					SoulzData.mainData.t_user.train_count = ack.user_train_count;
					
					UIManager.Instance.ManagedRefresh();

					callback( r_changed_card_before, r_changed_card, ack.get_item );
				});
			}
			else
			{
				OnErrorHandler(ack);
			}
		}
		));
	}
	
	/// <summary>
	/// The reply's craft index decides which slot is cleared: Extraction clears item_tid2, Crafting
	/// clears item_tid3, and any other type changes only the soul stone count.
	/// </summary>
	public void ReqCraftOpen( eCraftSlotType _craft_type, Action _callback )
	{
		var	req
		=	new Net.CraftOpenReq();
		req.craft_index
		=	( int )_craft_type;

		var	json_send_text
		=	SoulzJson.ToJson(req);

		Util.StartSafeCoroutine
		(
			this,
			Send
			(
				"auth/ReqCraftOpen"	,
				json_send_text		,
				(( string result ) => {
					var	ack
					=	SoulzJson.FromJson <Net.CraftOpenAck>( result );

					if( ack.ERRORCODE == 0 ) {
						var	local_type	= ( eCraftSlotType )ack.craft_index;
						if( local_type	== eCraftSlotType.Extraction ) {
							SoulzData.mainData.t_craft.item_tid2	= 0;
						}
						else if( local_type == eCraftSlotType.Crafting ) {
							SoulzData.mainData.t_craft.item_tid3	= 0;
						}

						SoulzData.SetSoulStone( ack.soul_stone );

						UIManager.Instance.ManagedRefresh();
						
						if( _callback != null ) {
							_callback();
						}
					}
					else {
						OnErrorHandler( ack );
					}
				})
			)
		);
	}

	/// <summary>
	/// Starts the free-treasure craft with both numeric arguments set to 0, and wraps the callback
	/// so a null one is skipped.
	/// </summary>
	public void ReqCraftStart_FreeTreasure( Action _callback )
	{
		ReqCraftStart
		(
			eCraftSlotType.FreeTreasure	,
			0							,
			0							,
			( ()=>{
				if( _callback != null ) {
					_callback();
				}
			} )
		);
	}
}
