/*
 * Drives the login scene. coInitOnce builds the login UI, completes the scene change and starts
 * coLoginProcess. coLoginProcess then runs device checks, hive initialization and a maintenance
 * check, sends Sysmsg, downloads the patch list and asset bundles, and finally shows the login
 * buttons. Button clicks go through OnClick_MobileLoginBtn, which pings the server and starts a
 * hive login. OnHiveLoginCallback then retries, reports failure or hands off to OnSuccessHiveLogin
 * for the game server login. m_LoginPanel is shared by every step, and m_needAppPatch, set from
 * Sysmsg, suppresses the per-frame version popup in Update.
 */
using UnityEngine;
using System.Collections;
using Edelweiss.Coroutine;

public class LoginController : MonoBehaviour
{
	/// <summary>
	/// Resolves through SoulzMain's m_login_controller rather than a static field of its own, so it
	/// returns null whenever SoulzMain.Instance is null.
	/// </summary>
	public static LoginController Instance {
		get {
			if (SoulzMain.Instance == null)
				return null;
			return SoulzMain.Instance.m_login_controller;
		}
	}

	/// <summary>
	/// Must finish its synchronous part before any login click, because it assigns m_LoginPanel,
	/// which the click, failure and hide-button paths use directly.
	/// </summary>
	public IEnumerator coInitOnce()
	{		
		// Waits for UIManager's own setup first, since every later step creates or shows UI
		// through it.
		yield return Util.StartSafeCoroutine (this, UIManager.Instance.coInitOnce());
		if( Application.isMobilePlatform ) {
			if (SoulzMain.IsShowLog()) {
				// The debug panel appears only on a mobile platform with logging on and only when
				// its UI asset is already cached; otherwise nothing is shown.
				bool is_cached = AssetBundleManager.Instance.IsCachedAsset<GameObject>(AssetBundleType.ui, typeof(UIDebugPanel).ToString());
				if( is_cached ) {
					UIManager.Instance.ShowUI_N<UIDebugPanel>();
				}
			}
		}

		// The FPS counter is stored on SoulzMain, so it is created once and reused when the login
		// scene is entered again.
		if( SoulzMain.Instance.m_fpsCounter == null )
		{
			SoulzMain.Instance.m_fpsCounter = SoulzFactory.Instance.CreateFpsCounter(UIManager.Instance.GetUIRootSystem());
		}

		m_LoginPanel = UIManager.Instance.CreateUI<UILoginPanel>();
		UIManager.Instance.CreateUI<UIPopUp_NotifyPatch>();
		UIManager.Instance.SetProgressText(1f);
		yield return null;

		SoulzMain.Instance.ChangeScene_Complete(SceneName.login);
		UIManager.Instance.SetProgressText(1f);
		UISceneLoadingPanel.HideUIHelper();
		yield return Util.StartSafeCoroutine( this, SoulzMain.Instance.coUnloadUnusedAssets("LoginController end") );
		// Stops the previous login process before starting a new one, so an earlier run does not
		// keep going alongside the new one.
		Util.StopSafeCoroutine(this, m_coLoginProcess);
		m_coLoginProcess = Util.StartSafeCoroutine(this, coLoginProcess());
	}
		
	private void OnClick_MobileLoginBtn(UILoginPanel.eLoginBtn _btn)
	{
		// Clicks are ignored until coLoginProcess has finished downloading and hive is
		// initialized; IsDownloadComplete is false from the Sysmsg step until the downloads end.
		if( !AssetBundleManager.Instance.IsDownloadComplete ) {
			return;
		}

		if( SoulzData.hiveData.isHiveInitialized == false )
			return;

		// An empty lobby server URL is treated as no reply from the server, and the click ends
		// with that notice.
		if( Net.Instance.lobbyServerUrl == string.Empty )
		{
			m_LoginPanel.SetNotifyText(TableUtil.GetString(eStringID.NOT_REPLYED_FROM_SERVER));
			return;
		}


		// The login starts only inside the ping callback after a successful ping; a failed ping
		// shows the unstable-network popup and leaves the buttons as they are.
		Net.Instance.SendPingToSoulzServer((bool __pingSuccess) =>
			{
				if( __pingSuccess == false )
				{
					string msg = TableUtil.GetString(eStringID.NETWORK_UNSTABLE) + " 00016";
					UIPopUp_NetworkUnstable.ShowUIHelper(msg);
					return;
				}

				m_LoginPanel.SetNotifyText(TableUtil.GetString (eStringID.NOTIFY_LOGIN_TEXT));

				// The Login button always clears stored auth data and does an account login, while
				// TouchToStart picks the call from the saved login type.
				if( _btn == UILoginPanel.eLoginBtn.Login )
				{
					SoulzData.hiveData.ClearAuthData();
					HideMobilePlatformButton();

					NewHiveManager.Instance.LoginAccount(OnHiveLoginCallback);
				}
				else if( _btn == UILoginPanel.eLoginBtn.TouchToStart )
				{
					TouchToStartProcess();
				}
			});
	}

	/// <summary>
	/// Maps the saved type to a call: GUEST uses a guest login, ACCOUNT and SELECT both use an
	/// account login, and AUTO uses an auto login. Any other type clears auth and hides the buttons
	/// without starting a login.
	/// </summary>
	private void TouchToStartProcess() {
		hive.LoginType loginType = hive.Auth.getLoginType ();
		SoulzData.hiveData.ClearAuthData ();
		HideMobilePlatformButton ();
		if (loginType == hive.LoginType.GUEST) {
			NewHiveManager.Instance.LoginGuest(OnHiveLoginCallback);
		}
		else if (loginType == hive.LoginType.ACCOUNT) {
			NewHiveManager.Instance.LoginAccount(OnHiveLoginCallback);
		}
		else if (loginType == hive.LoginType.SELECT) {
			NewHiveManager.Instance.LoginAccount(OnHiveLoginCallback);
		}
		else if (loginType == hive.LoginType.AUTO) {
			NewHiveManager.Instance.LoginAuto(OnHiveLoginCallback);
		}
	}


	/// <summary>
	/// Every login path reports here, including the retry that TouchToStartProcess starts after a
	/// session key error.
	/// </summary>
	void OnHiveLoginCallback( eHiveLoginResult _loginResult, hive.ResultAPI _result , hive.LoginType _loginType, hive.Account _currentAccount, hive.Account _usedAccount)
	{
		if(_loginResult == eHiveLoginResult.Fail )
		{
			// A session key error retries with the saved login type, and each retry reports back
			// to this method again.
			if( _result.errorMessage.ContainsIgnoreCaseEx( "Sessionkey" ) )
			{
				TouchToStartProcess();
			}
            else if(_result.errorMessage.ContainsIgnoreCaseEx("INVALID_PARAM"))
            {
                // Clearing the flag makes coLoginProcess call Initialize again after the login
                // scene reloads, and it blocks login clicks until then.
                SoulzData.hiveData.isHiveInitialized = false;
                string error_msg = Util.Format("{0} {1}", TableUtil.GetString(eStringID.LOGIN_FAIL), NewHiveManager.ErrorCodeToString(_result.errorCode));
                UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.Ok, error_msg, (ePopUpAskResult __ret) =>
                {
                    SoulzMain.Instance.ChangeScene(SceneName.login);
                });
            }
            else
            {
                OnLoginFail(true, _result.errorCode, string.Empty);
            }
		}
		else if( _loginResult == eHiveLoginResult.SelectAccount )
		{

			// SelectAccount involves two accounts, and choosing between them runs as a coroutine
			// on this controller. A success continues to the same server login as a plain success.
			Util.StartSafeCoroutine( this, NewHiveManager.Instance.coSelectLoginOrBindLogin( _currentAccount, _usedAccount, (bool __success, string __selectedVid, bool __popupErrorMsg, hive.ResultAPI.ErrorCode __errorCode, string __localizedErrorMsg) =>
				{
					if( __success == false )
					{
						OnLoginFail(__popupErrorMsg, __errorCode, __localizedErrorMsg);
						return;
					}
					OnSuccessHiveLogin();
				}));
		}
		else
		{
			OnSuccessHiveLogin();
		}
	}

	/// <summary>
	/// Puts the panel back into a retryable state by clearing the notice and showing the buttons
	/// with hive login, then leaves the error display to NewHiveManager.
	/// </summary>
	private void OnLoginFail(bool _popupErrorMsg, hive.ResultAPI.ErrorCode _hiveErrorCode, string _localizedErrorMsg)
	{
		m_LoginPanel.SetNotifyText(string.Empty);
		ShowMobilePlatformButton(true);
		NewHiveManager.Instance.OnHiveLoginFailCommon(_popupErrorMsg, _hiveErrorCode, _localizedErrorMsg);
	}


	void OnSuccessHiveLogin()
	{
		// The buttons stay hidden during the game server login. On failure, OnLoginFail shows them
		// again with SUCCESS as the hive code and the server's already localized message.
		HideMobilePlatformButton();

		Util.StartSafeCoroutine(this, NewHiveManager.Instance.coLoginSoulzServer(
			(string __localizedErrorMsg) =>
			{
				OnLoginFail(true, hive.ResultAPI.ErrorCode.SUCCESS, __localizedErrorMsg);
			},
			() =>
			{
				NewHiveManager.Instance.OnLoginSoulzServerSuccess();
			}));
	}



	/// <summary>
	/// The steps run strictly in order, and each waits on its callback by polling a local flag once
	/// per frame. A yield break stops the flow, and the error popups reload the login scene.
	/// </summary>
	IEnumerator coLoginProcess() {
        // 02. BGM 플레이
        SingletonDestroy<SoundManager>.Instance.PlayBGM (AssetBundleType.sound.ToString (), TableUtil.DefineSound.LobbyBGM);

		// Reset on each run so a previous run's result does not silence Update's version popup
		// before Sysmsg answers again.
		m_needAppPatch = false;


		SoulzMain.Instance.DestoryStartBG ();



		// Holds the login panel back until SoulzMain clears its splash object.
		while (SoulzMain.Instance.m_splashGooglePlayService != null) {
			yield return null;
		}



		// Registers OnClick_MobileLoginBtn as the handler, but clicks are still ignored until
		// initialization and downloads are done.
		UILoginPanel.ShowUIHelper(OnClick_MobileLoginBtn);










		// IOS, 기기 가능 체크
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			if( SoulzMain.Instance.isNotSupportDevice() )
			{
				// Waits until the unsupported-device popup is confirmed, then continues the login
				// flow.
				bool __complete = false;
				string __msg = TableUtil.GetString(eStringID.IOS_DEVICE);
				UIPopUp_NetworkUnstable.ShowUIHelper(UIPopUp_NetworkUnstable.eOpenType.Ok, __msg, ( UIPopUp_NetworkUnstable.eAskResult __result )=>{
					__complete = true;
				});
				while( __complete == false )
				{
					yield return null;
				}
			}
		}





		// Mobile, Hive Login
		//
		m_LoginPanel.SetNotifyText(TableUtil.GetString(eStringID.HIVE_INIT));
		if( Application.isMobilePlatform )
		{
			hive.ResultAPI hiveInitResult = null;
			// Initialization is skipped when an earlier run already set the flag, and
			// hiveInitResult then stays null.
			if( !SoulzData.hiveData.isHiveInitialized )
			{
				bool complete_api = false;
				NewHiveManager.Instance.Initialize((bool __success, hive.ResultAPI __resultApi) =>
					{
						complete_api = true;
						SoulzData.hiveData.isHiveInitialized = __success;
						hiveInitResult = __resultApi;
					});
				while( complete_api == false ) { yield return null; }
			}
			
			if( SoulzData.hiveData.isHiveInitialized == false )
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				string error_code_string = NewHiveManager.ErrorCodeToString(hiveInitResult.errorCode);
				// A NETWORK error gets an extra line about network instability, while other codes
				// show only the error code.
				if( hiveInitResult.errorCode == hive.ResultAPI.ErrorCode.NETWORK ) {
					sb.AppendLine( Util.Format("{0} {1}", TableUtil.GetString(eStringID.HIVE_INIT_ERROR), error_code_string) );
					sb.Append( TableUtil.GetString(eStringID.NETWORK_UNSTABLE) );
				}
				else {
					sb.Append( Util.Format("{0} {1}", TableUtil.GetString(eStringID.HIVE_INIT_ERROR), error_code_string) );
				}
				UIPopUp_NetworkUnstable.ShowUIHelper(UIPopUp_NetworkUnstable.eOpenType.Ok, sb.ToString(), (UIPopUp_NetworkUnstable.eAskResult __result) => {
					SoulzMain.Instance.ChangeScene(SceneName.login);
				});
				// The flow ends here, and the popup's callback reloads the login scene.
				yield break;
			}



			// check maintenance
			{
				bool complete_api = false;
				// The maintenance result is only logged, and the flow continues once the callback
				// fires, whatever it reports.
				hive.Auth.checkMaintenance(true, (hive.ResultAPI __result, hive.AuthMaintenanceInfo __authMaintenanceInfo) => {
					hive.Logger.log("checkMaintenance() Callback\n"
						+ "result = " + __result.toString() + "\n");
					complete_api = true;
				});
				while( complete_api == false ) { yield return null; }
			}
		}
		
		
		
		
		
		
		//
		// Android, ㄱㄱ서비스 로그인
		if(Application.platform == RuntimePlatform.Android)
		{
			GooglePlayManager.getInstance().Initialize();
			// Sign-in is attempted only while m_wasSignInWhenAppInit is false, and the flag is set
			// before the attempt, so later runs skip it. The flow waits for the callback but
			// ignores whether sign-in succeeded.
			if(GooglePlayManager.getInstance().m_wasSignInWhenAppInit == false)
			{
				GooglePlayManager.getInstance().m_wasSignInWhenAppInit = true;
				
				bool isComplete = false;
				GooglePlayManager.getInstance().SignIn( (bool __pgsLoginSuccess) => {
					isComplete = true;
				});
				while( isComplete == false )
				{
					yield return null;
				}
			}
		}		
		
		
		m_LoginPanel.SetNotifyText(TableUtil.GetString(eStringID.CONNECT_TO_SOULZ_SERVER));
		UILoadingPanel.ShowUIHelper(eLoadingWaitType.ShowIndicator_WithoutErrorPopup_10sec);
		
		
		
		
		
		
		
		
		string hive_did = string.Empty;
		// The editor sends an empty device id to Sysmsg, and devices send the one from hiveData.
		if( Application.isEditor )
		{
			hive_did = string.Empty;
		}
		else
		{
			hive_did = SoulzData.hiveData.did;
		}
		
		// 02. Sysmsg to check server status
		{
			bool isComplete = false;
			bool needAppPatch = false;
			Net.Instance.Sysmsg(Net.Instance.serverName.ToString(), hive_did,(bool __needAppPatch) =>
			{
				isComplete = true;
				needAppPatch = __needAppPatch;
			});
			while(isComplete == false )
			{
				yield return null;
			}
			
			m_LoginPanel.SetNotifyText(string.Empty);
			UILoadingPanel.HideUIHelper();
			// When Sysmsg reports that an app patch is needed, the flow stops below and Update
			// skips its own version popup.
			m_needAppPatch = needAppPatch;
		}
		
		if(m_needAppPatch)
			yield break;
		

		
		// Blocks login clicks while patch info and bundles are fetched; on non-mobile platforms it
		// becomes true again right away.
		AssetBundleManager.Instance.IsDownloadComplete = false;



		
		// Mobile Patch check
		//
		if(Application.isMobilePlatform)
		{
			ClientPatchInfo clientPatchInfo = null;
			Net.SysMsgAck sysMsg = Net.Instance.m_SysMsgAck;
			
			string patchListUrl = AssetBundleManager.Instance.GetPatchListUrl_IOS_Or_Android( sysMsg );
			WWW www = new WWW(patchListUrl);
			yield return www;
			// Any request error shows a popup and then reloads the scene. A 404 shows the raw
			// error text, and other errors show a network hint plus the STATUS response header
			// when present.
			if(www.error != null)
			{
				string errorMsg = string.Empty;
				string detailMsg = string.Empty;
				string statusMsg = string.Empty;
				if( www.error.ContainsIgnoreCaseEx( "404" ) )
				{
					errorMsg = TableUtil.GetString(eStringID.CHECKING_FAIL_UPDATE_INFO);
					detailMsg = www.error + " 00013";
					statusMsg = string.Empty;
				}
				else
				{
					errorMsg = TableUtil.GetString(eStringID.CHECKING_FAIL_UPDATE_INFO);
					detailMsg = TableUtil.GetString(eStringID.CHECK_NETWORK_STATUS) + " 00013";
					www.responseHeaders.TryGetValue("STATUS", out statusMsg);
				}
				string msg = Util.Format("{0}\n{1}\n{2}", errorMsg, detailMsg, statusMsg);
				UIPopUp_NetworkUnstable.ShowUIHelper(UIPopUp_NetworkUnstable.eOpenType.Ok,msg,(UIPopUp_NetworkUnstable.eAskResult __result) => {
					SoulzMain.Instance.ChangeScene(SceneName.login);
				});
				yield break;
			}
			
			
			string jsonText = www.text;
			clientPatchInfo = SoulzJson.FromJson<ClientPatchInfo>(jsonText);
			// The parsed patch list is stored on AssetBundleManager before the download size is
			// queried.
			AssetBundleManager.Instance.SetClientPatchInfo(clientPatchInfo);
			
			
			
			m_LoginPanel.SetVersionText ( GameUtil.GetVersionText() );
			m_LoginPanel.SetNotifyText(string.Empty);
			
			
			
			
			
			{
				long need_download_size;
				bool need_download = AssetBundleManager.Instance.NeedAssetBundleDownload( out need_download_size );
				
				if( need_download ) {
					System.Text.StringBuilder sb = Util.GetStringBuilderWithCleard();
					sb.AppendLine( TableUtil.GetString( eStringID.NEED_ASSETBUNDLE_PATCH_DOWNLOAD ) );
					// Converts bytes to megabytes with up to two decimals; for example, 5767168
					// bytes becomes 5.5 MB.
					float toMegaBytes = ((float)need_download_size) / 1024f / 1024f;
					sb.Append(toMegaBytes.ToString("0.##") + " MB");
					
					UIPopUp_NotifyPatch.ShowUIHelper(sb.ToString());
					UIPopUp_NotifyPatch panel = UIManager.Instance.GetUI_N<UIPopUp_NotifyPatch>();
					// Downloading starts only after the player closes the patch notice.
					while(panel.IsActiveUI())
					{
						yield return null;
					}
				}
				
				{
					string notifyText = TableUtil.GetString( eStringID.READING_DATA_FOR_GAME );
					m_LoginPanel.SetNotifyText( notifyText );
					// Runs even when need_download is false and passes that flag through.
					yield return Util.StartSafeCoroutine(this, AssetBundleManager.Instance.coDownloadAssetBundleList(
						need_download,
						(float __progress) =>
						{
							// Turns progress from 0 to 1 into a capped percentage: 0.456 gives 45,
							// and anything above 1 gives 100.
							int percent = System.Math.Min((int)(__progress * 100f), 100);
							m_LoginPanel.SetNotifyText(Util.Format("{0}({1}%)", notifyText, percent.ToString()));
						}));
				}
			}
			
			m_LoginPanel.SetNotifyText(string.Empty);
			
		}
		
		
		AssetBundleManager.Instance.IsDownloadComplete = true;

		
		InitTable.initTbl = false;

		
		if( Application.isMobilePlatform ) {


			// SHOW LOGIN BUTTON
			{
				hive.LoginType loginType = hive.Auth.getLoginType();
				// Only AUTO hides the hive login button, and every other type, including unlisted
				// ones, keeps it shown.
				bool b_showHiveLogin = true;
                //GUEST, ACCOUNT, SELECT, AUTO
				if( loginType == hive.LoginType.GUEST ) 
                {
					b_showHiveLogin = true;
				}
                else if ( loginType == hive.LoginType.ACCOUNT ) 
                {
					b_showHiveLogin = true;
				}
				else if( loginType == hive.LoginType.SELECT ) 
                { 
					b_showHiveLogin = true;
				}
				else if( loginType == hive.LoginType.AUTO ) 
                { 
					b_showHiveLogin = false;
				}

                ShowMobilePlatformButton(b_showHiveLogin);
			}
		}
	}

	public void ExplicitDestroy()
	{
	}


	public UILoginPanel GetLoginPanle()
	{
		return m_LoginPanel;
	}

	/// <summary>
	/// Null-checked so outside callers can use it before coInitOnce has created the panel.
	/// </summary>
	public void SetNotifyText(string _value)
	{
		if( m_LoginPanel != null )
			m_LoginPanel.SetNotifyText(_value);
	}

	public void ClearNotifyText()
	{
		if( m_LoginPanel != null )
			m_LoginPanel.SetNotifyText(string.Empty);
	}




	private void ShowMobilePlatformButton(bool _showHiveLogin)
    {
		if( m_LoginPanel != null ) {
			m_LoginPanel.ShowMobilePlatformButton(_showHiveLogin);
		}
	}

	private void HideMobilePlatformButton() {
		// Unlike ShowMobilePlatformButton, this has no null check, so coInitOnce must have run
		// first.
		m_LoginPanel.HideMobilePlatformButton();
	}



	UILoginPanel m_LoginPanel;
		

	bool m_needAppPatch;

	SafeCoroutine m_coLoginProcess;

	private static UIPopUp_AskPanel_General.OnResult_Delegate	ard = null;
	private static System.Action								are = null;

	// Use this for initialization
	void Start ()
	{
		// Adds GyroCamera to Gyro_root only when it lacks one, so entering the scene again does
		// not stack components.
		GameObject root = GameObject.Find ("Gyro_root");
		if (root.GetComponent<GyroCamera> () == null) {
			root.AddComponent<GyroCamera> ();
		}
	}

	// Update is called once per frame
	void Update () {
		// Runs every frame. The client version is GitCommitCount from the build parameters, and on
		// mobile it is compared with min_app_ver: for example, 1200 below 1250 shows a popup
		// naming "Ver.<server_ver>.1250".
		Net.SysMsgAck sysMsg = Net.Instance.m_SysMsgAck;
		JenkinsParam jenkinsParam = SoulzMain.Instance.m_JenkinsParam;
		uint clientVersion = Util.ConvertToUInt32(jenkinsParam.GitCommitCount);
		uint serverMinVersion = Util.ConvertToUInt32(sysMsg.min_app_ver);
		if (Application.isMobilePlatform == true && m_needAppPatch == false && clientVersion < serverMinVersion) {
			string serverVersion = sysMsg.server_ver;
			string updateUrl = sysMsg.update_url;

			string gitVersion = GameUtil.GetVersionText();
			string serverVersionStr = Util.Format("Ver.{0}.{1}", serverVersion, serverMinVersion);

			string msg = Util.Format (TableUtil.GetString (eStringID.NOTIFY_GIT_VERSION_DISCONTINUE), gitVersion, serverVersionStr);
			UIPopUp_AskPanel_General.ShowUIHelper (UIPopUp_AskPanel_General.eOpenType.Ok, msg, (ePopUpAskResult __ask_result) => {
				// 스토어 경로가 있다면 경로로 이동.
				if( string.IsNullOrEmpty(updateUrl) == false ) {
					Application.OpenURL (updateUrl);
				} else {
					// 로그인 씬에서 끝내도록 할때는
					// 패치 코루틴도 Stop 시켜주어야 한다.
					this.StopAllCoroutines();
					SoulzMain.Instance.ChangeScene (SceneName.login);
				}
			});
		}
	}
	



}
