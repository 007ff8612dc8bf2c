using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using Edelweiss.Coroutine;
using TBL;
using TBL.DataTable;
using TBL.ClientTable;
using hive;
using eHiveServerType = eHiveServerName;
using Action = System.Action;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class SoulzMain : MonoBehaviour
{
	static SoulzMain s_Instance = null;
	
	// =============================
	// Graphic Extend Setting 
	public static bool m_cardEffect = true;

	public static int m_MaxWidth = 0;
	public static int m_MaxHeiht = 0;
	public static float m_screenRatio = 0;
	// =============================

	[SerializeField]
	private Camera					m_WorldCamera;
	[SerializeField]
	private Camera					m_UICamera;
	[SerializeField]
	private EventSystem				m_EventSystem		= null;
	[SerializeField]
	private Net						m_Net				= null;
	[SerializeField]
	private BattleNet				m_BattleNet			= null;

	public JenkinsParam m_JenkinsParam = new JenkinsParam();
	public InputDelayManager		m_inputDelayManager;
	public GameObject				m_SceneRoot = null;
	private List<GameObject>        m_sceneObject = new List<GameObject>();
	

	public LoginController			m_login_controller	= null;
	public LobbyController			m_lobby_controller	= null;
	public BattlenetController		m_battlenet_controller	= null;
	public bool						m_LobbyInited = false;
	public eLobbyStartOption		m_LobbyStartOption = eLobbyStartOption.none;
	public CameraZone?				m_LobbyLastCameraZone = null;
	public Net.GetAliveAck			lobbyStartDeckPanelInfo	= null;
	[SerializeField]
	private static SceneName		s_SceneCurrent	= SceneName.none;
	public static SceneName 		s_ChangingScene = SceneName.none;
	[SerializeField]
	private static bool				s_IsChangingScene;
	public bool						m_lobbyStartShowRateLink = false;

	public UIManager				m_UIManager			= null;
	public SoulzPoolManager			m_poolManager		= null;
	public SoulzNotificationManager	m_notificationManager = null;
	public TutorialManager			m_TutorialManager	= null;
	public DefineValue				m_DefineValue		= null;
	public EffectInstance			m_EffectInstance	= null;
	public SoundManager				m_SoundManager		= null;
	public DefinePlayerParam		m_DefinePlayerParam = null;
	public SoulzFactory				m_SoulzFactory		= null;
	public ArrowManager				m_ArrowManager		= null;
	public SoulTimeBaseListener		m_SoulTimeBaseListener = null;
	public ContentsManager			m_ContentsManager = null;
	public FPS						m_fpsCounter = null;
	public NewHiveManager			m_newHiveManager = null;
	public const	float			SCENE_LOAD_PERCENT = 0.5f;
	
	public static eGraphicOption	s_graphic = eGraphicOption.Quality;
	public static eGraphicOption	s_fps = eGraphicOption.Performance;

	public static bool				s_onelineChat = true;

	public eEtcCurrency				m_lastLobbyEtcCurrenty = eEtcCurrency.max;

	private bool					m_wasPointDown				= false;

	
	private static StringBuilder	dump_battlenet = new StringBuilder();

	public bool						m_pgsAddFriendNeed = false;
	public int						m_pgsAddFriendCallCount = 0;

	// Splash
	public GameObject				m_splashGooglePlayService = null;
	SafeCoroutine					m_coCheckSplashGooglePlayService = null;
	private GameObject				UILoginLoading = null;
	
	public static SoulzMain Instance
	{
		get { return s_Instance; }
	}

	#region MonoBehaviour

	protected void Awake()
	{
		s_Instance = this;
		GameObject.DontDestroyOnLoad(this);
		SoulzData.hiveData.wasShownNotice = false;
		m_JenkinsParam.Parse();

		if (Application.isEditor)
		{
			Application.runInBackground = true;
		}
		else if (Application.isMobilePlatform)
		{
			Application.runInBackground = false;
		}


		Input.multiTouchEnabled = false;
		
		// 콘텐츠 슬롯 머신
		m_ContentsManager = new GameObject("ContentsManager").AddComponent<ContentsManager>();
		m_ContentsManager.transform.SetParent(transform, false);

		// 튜토리얼은 이벤트에 의존하므로 가장 처음에 초기화.
		m_TutorialManager = new GameObject("TutorialManager").AddComponent<TutorialManager>();
		m_TutorialManager.transform.SetParent(transform, false);

		InitTable.TableLoad();
		LoadGraphicSetting();
		s_onelineChat = PlayerPrefsManager.Option.GetOneLineChat();

		m_inputDelayManager = new GameObject("InputDelayManager").AddComponent<InputDelayManager>();
		m_inputDelayManager.transform.SetParent(transform, false);

		m_SceneRoot = new GameObject("SceneRoot");
		m_SceneRoot.transform.SetParent(transform, false);
		m_SceneRoot.transform.position = Vector3.zero;
		m_SceneRoot.transform.localScale = Vector3.one;
		m_SceneRoot.transform.rotation = Quaternion.identity;

		m_newHiveManager = new GameObject("HiveManager").AddComponent<NewHiveManager>();
		m_newHiveManager.CreatePluginObject();

		m_lobby_controller = transform.Find("LobbyController").GetComponent<LobbyController>();
		m_battlenet_controller = transform.Find("BattlenetController").gameObject.AddComponent<BattlenetController>();

		m_poolManager = new GameObject("SoulzPoolManager").AddComponent<SoulzPoolManager>();
		m_poolManager.transform.SetParent(transform, false);
		m_poolManager.InitOnce();
		
		m_SoulzFactory = new GameObject("SoulzFactory").AddComponent<SoulzFactory>();
		m_SoulzFactory.transform.SetParent(transform, false);
		m_SoulzFactory.transform.position = Vector3.zero;

		m_UICamera = transform.FindChild<Camera>("UICamera");
		m_EventSystem = transform.FindChild<EventSystem>("EventSystem");
		m_Net = transform.Find("Net").gameObject.GetComponent<Net>();
		m_UIManager = transform.Find("UIManager").gameObject.AddComponent<UIManager>();
		
		
		m_EffectInstance = transform.Find("EffectInstance").gameObject.AddComponent<EffectInstance>();
		m_SoundManager = transform.Find("SoundManager").gameObject.AddComponent<SoundManager>();
		m_BattleNet = new GameObject("BattleNet").AddComponent<BattleNet>();
		m_BattleNet.transform.SetParent(transform, false);
		m_DefineValue = transform.Find("DefineValue").gameObject.GetComponent<DefineValue>();
		m_DefinePlayerParam = transform.Find("DefinePlayerParam").gameObject.GetComponent<DefinePlayerParam>();
		m_DefinePlayerParam.gameObject.SetActive(false);

		m_SoulTimeBaseListener = new GameObject("SoulTimeBaseListener").AddComponent<SoulTimeBaseListener>();
		m_SoulTimeBaseListener.transform.SetParent(transform, false);
		
		m_ArrowManager = new GameObject("ArrowManager").AddComponent<ArrowManager>();
		m_ArrowManager.transform.SetParent(transform, false);

		s_SceneCurrent = SceneName.none;

		UIManager.Instance.SetDragThresHold(TableUtil.DefineEventSystem.DragThreshold);
	}
	
	public void OnDisable()
	{
		s_Instance = null;
	}

	IEnumerator Start()
	{
		// 게임 시작의 메인 함수.
		if (EnableSplashGooglePlayService())
		{
			// GooglePlayService 관련 Splash 처리가 필요하면 동작
			Util.StopSafeCoroutine(this, m_coCheckSplashGooglePlayService);
			m_coCheckSplashGooglePlayService = Util.StartSafeCoroutine(this, coCheckSplashGooglePlayService());
		}
		
		// 로그인 씬 요청
		ChangeScene(SceneName.login);
		yield return null;
	}

	IEnumerator coCheckSplashGooglePlayService()
	{
		Util.DestoryGameObject(m_splashGooglePlayService);

		// 사용자에게 GooglePlayService 설치를 요청하는 Splash가 필요하면 UI_Splash 최초 유저에게 보여줄 CI(Credit 이미지) 보여준다.
		// 일정시간 보여준 다음에 코루틴을 호출해준다.
		m_splashGooglePlayService = SoulzFactory.Instance.CreateUIGoogleSplash();
		m_splashGooglePlayService.transform.SetParent(m_UIManager.transform, false);
		yield return new WaitForSeconds(TableUtil.DefineDuration.GoogleSplashDuration);

		// 사용자에게 CI Splash를 보여준다.
		Util.DestoryGameObject(m_splashGooglePlayService);
		m_splashGooglePlayService = Instantiate(Resources.Load<GameObject>("UI/UILoginLoading_Google"), UIManager.Instance.transform, false) as GameObject;

		// LoadingUI를 보여줄 시간을 추가로 준다.
		yield return new WaitForSeconds(TableUtil.DefineDuration.CIDuration);
		Util.DestoryGameObject(m_splashGooglePlayService);
		m_splashGooglePlayService = null;
	}
#endregion

	public void OnApplicationPause( bool paused )
	{
	}

	public bool EnableSplashGooglePlayService()
	{
		return (Application.platform == RuntimePlatform.Android || Application.isEditor);
	}

	public void LoadGraphicSetting()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		s_fps = PlayerPrefsManager.Option.GetFPSOption();
		if( s_fps == eGraphicOption.Performance)
		{
			Application.targetFrameRate = 30;
		}else if( s_fps == eGraphicOption.Quality)
		{
			Application.targetFrameRate = 60;
		}

		s_graphic = PlayerPrefsManager.Option.GetGraphicOption();

		int screenWidth = 0;
		if( s_graphic == eGraphicOption.Performance )
		{
			screenWidth = 1280;
		}else if( s_graphic == eGraphicOption.Quality )
		{
			screenWidth = 1920;
		}

		if( m_MaxWidth < Screen.width )
		{
			m_MaxWidth = Screen.width;
			m_MaxHeiht = Screen.height;

			m_screenRatio = (float)Screen.height / (float)Screen.width;
		}

		if( screenWidth > m_MaxWidth )
		{
			screenWidth = m_MaxWidth;
		}
		
		Screen.SetResolution(screenWidth, Mathf.CeilToInt( screenWidth * m_screenRatio), true);
	}

	public void NotificationInit()
	{
		if (m_notificationManager == null)
		{
			m_notificationManager = new GameObject("SoulzNotificationManager").AddComponent<SoulzNotificationManager>();
			m_notificationManager.transform.SetParent(transform, false);
		}

		SoulzNotificationManager.CancelAll();
	}

	public bool TryExcutePlayFirstTutorial()
	{
		// 튜토리얼이 클리어되지 않았으면, 
		// 최초 1회 실행되도록 Try해야함.
		m_TutorialManager.InitOnce();
		if (TutorialManager.Instance.IsClearTutorial_IntroStage()) return false;

		int tid = m_TutorialManager.GetPlayFirstChallengeTid();
		if (SoulzData.mainData.t_user.single_tutorial_tid <= 0 && tid > 0)
		{
			ExcuteReplayChallenge( tid );
			return true;
		}
		return false;
	}

	public void ExcuteReplayChallenge(int _challenge_tid)
	{
		if( Connect_ReplayChallenge( _challenge_tid ) == false)
		{
			Net.Instance.ReqBattle(0, BattleNetMode.single, 0,
					delegate (bool _result, ulong _deck_uid, Net.AckBase _ack) {
						if (_result == true)
						{
							UILoadingPanel.ShowUIHelper(eLoadingWaitType.WaitNetReq);
							BattleNet.Instance.ConnectSingle(_deck_uid, _challenge_tid, delegate( int _server_error_code )
								{
									string _reason = string.Format("SERVER_ERROR( {0} )", _server_error_code);
									Util.StartSafeCoroutine(this, coGoToTitle(_reason));
								});
						}
						else
						{
							string _reason = "Battle Error(" + _ack.ERRORCODE + ")";
							Util.StartSafeCoroutine(this, coGoToTitle(_reason));
						}
					});
		}
	}

	public bool Connect_ReplayChallenge(int _challenge_tid)
	{
		List<ReplayJson> replay_json = new List<ReplayJson>();
		replay_json.Clear();
		
		UITutorialMulligan.s_playOnce = false;
		List<ReplayJson> _list = LoadReplayChallenge( _challenge_tid );
		
		replay_json.AddRange ( _list );
		if (replay_json.Count <= 0)
		{
			return false;
		}

		BattleNet.Instance.Connect_ReplayChallenge();
		
		ReplayJson replayStartBattle = replay_json.Find(
				(ReplayJson x) => {
					return ((BattleNetPacketReply) Util.StringToEnum<BattleNetPacketReply>(x.packet) == BattleNetPacketReply.StartBattle);
				});

		TBL.ChallengeTable.Challenge _challenge = Container<TBL.ChallengeTable.ChallengeManager, TBL.ChallengeTable.Challenge, int>.GetData(_challenge_tid);
		if( _challenge.ChallengeType != 3 && _challenge.ChallengeType != 4)
		{
			BattleNet.Instance.m_packetManager.m_ReplayJson = replay_json;
		}

		BattleNet.Instance.OnStartBattle(null, null, new object[] { replayStartBattle.json });
		
		return true;
	}

	public List<ReplayJson> LoadReplayChallenge(int _challenge_tid)
	{
		List<ReplayJson> json_list = new List<ReplayJson>();
		TextAsset _text = InitTable.LoadTextAsset(_challenge_tid.ToString());
		
		if( _text == null )
		{
			json_list.Clear();
		}
		else
		{
			json_list.AddRange( SoulzJson.FromJson<List<ReplayJson>>(_text.ToString()) );
		}
		
		return json_list;
	}

	public void ResetScene(SceneName _scene)
	{
		if (s_IsChangingScene)
		{
			return;
		}

		Util.StartSafeCoroutine(this, coChangeScene(_scene));
	}

	public void ChangeScene(SceneName _scene)
	{
		s_ChangingScene = _scene;

		if (s_IsChangingScene)
		{
			return;
		}

		Util.StartSafeCoroutine(this, coChangeScene(_scene));
	}

	private bool isMemorySmallIphone()
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer)
		{
			return false;
		}

		if ((ProfilerEx.GetTotalAllocatedMemoryLong() > 188743680)) // 180MB
		{
			int _commaIndex = SystemInfo.deviceModel.IndexOf(",");

			if (SystemInfo.deviceModel.ContainsIgnoreCaseEx("iPhone"))
			{
				int _modelLength = (_commaIndex == 7) ? 1 : 2;
				int _version = int.Parse(SystemInfo.deviceModel.Substring(6, _modelLength));

				return (_version <= 7);
			}
			else if (SystemInfo.deviceModel.ContainsIgnoreCaseEx("iPad"))
			{
				int _modelLength = (_commaIndex == 5) ? 1 : 2;
				int _version = int.Parse(SystemInfo.deviceModel.Substring(4, _modelLength));

				return (_version <= 4);
			}
		}

		return false;
	}

	public bool isNotSupportDevice()
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer)
		{
			return false;
		}

		return SystemInfo.deviceModel.ContainsIgnoreCaseEx("iPhone4") || 
		       SystemInfo.deviceModel.ContainsIgnoreCaseEx("iPad2") || 
		       SystemInfo.deviceModel.ContainsIgnoreCaseEx("iPod5");
	}

	IEnumerator coChangeScene(SceneName _scene)
	{
		if (s_IsChangingScene)
		{
			yield break;
		}

		if (_scene == SceneName.battleNet)
		{
			// 배틀에서는 연출 보이기
			Time.timeScale = TableUtil.Define.TimeScaleBase;
		}
		else
		{
			// 로비나 로그인에서는 시간 바 보이지 않도록 처리.
			Time.timeScale = 1.0f;
		}

		s_IsChangingScene = true;

		UIPopup_NotifyReconnect.HideUIHelper();
		UIManager.Instance.HideUI_N<UILobbyTutorialPanelN>();
		UIManager.Instance.HideUI_N<UIBattleTutorialPanel>();

		if (_scene == SceneName.login)
		{
			UIPopUp_Chat chat = UIManager.Instance.GetUI_N<UIPopUp_Chat>();
			if(chat != null)
			{
				chat.Logout();
			}

			m_pgsAddFriendNeed = false;
			m_pgsAddFriendCallCount = 0;
			m_LobbyInited = false;
			AliveManager.Instance.SetState(eAliveState.ExpiredSession);
			
		}
		else if (_scene == SceneName.lobby)
		{
			NotifyManager.Instance.Load();
		}
		else if (_scene == SceneName.battleNet)
		{
		}

		UIManager.Instance.SetProgressOffset( 0f, 1f );

		if( s_SceneCurrent != SceneName.none )
		{
			if(_scene == SceneName.battleNet )
			{
				UISceneLoadingPanel.ShowUIHelper(UISceneLoadingPanel.eTipType.Battle);
			}else
			{
				UISceneLoadingPanel.ShowUIHelper(UISceneLoadingPanel.eTipType.Lobby);
			}
		}
		else if (s_SceneCurrent == SceneName.none && Application.platform == RuntimePlatform.IPhonePlayer)
		{
			UILoginLoading = Instantiate(Resources.Load<GameObject>("UI/UILoginLoading"), UIManager.Instance.transform, false) as GameObject;
		}

		UIManager.Instance.SetProgressText(0f);

		// 튜토리얼 매니저 중지.
		m_TutorialManager.Stop();
		
		UITutorialMulligan.ExplicitDestroy();

		if (m_login_controller != null)
		{
			m_login_controller.StopAllCoroutines();
			m_login_controller.ExplicitDestroy();
			Destroy(m_login_controller.gameObject);
		}
		m_login_controller = null;

		bool cleanupMemory = false; 
		if (_scene == SceneName.login)
		{
			cleanupMemory = true;
		}
		else if (isMemorySmallIphone())
		{
			cleanupMemory = true;
		}
		else
		{
			// 메모리 정리하지 않고 사용할 아이폰만 분기처리.
			cleanupMemory = false;
		}

		m_lobby_controller.StopAllCoroutines();
		m_lobby_controller.ExplicitDestroy(cleanupMemory);
		m_lobby_controller.enabled = false;

		m_SoulTimeBaseListener.OnChangeScene();

		m_battlenet_controller.StopAllCoroutines();
		m_battlenet_controller.ExplicitDestroy(cleanupMemory);
		m_battlenet_controller.enabled = false;
		m_battlenet_controller.gameObject.SetActive(false);

		UIManager.Instance.ExplicitDestroy(cleanupMemory);
		
		TutorialManager.Instance.ExplicitDestroy();
		
		m_SoundManager.ExplicitDestroy();
		m_WorldCamera = null;

		m_EffectInstance.Clear();
		m_UIManager.ChangeScenePrev();
		m_BattleNet.ChangeScenePrev();

		m_UICamera.gameObject.SetActive(true);
		
		// 메모리 캐시 지우기
		AssetBundleManager.Instance.ExplicitDestroy(cleanupMemory);
		if (_scene == SceneName.login)
		{
			// 로그인 씬이면, DontDestroy 에셋까지 모두 제거.
			AssetBundleManager.Instance.m_cachedAsset_DontDestory.Clear();
		}

		yield return StartCoroutine(UIManager.Instance.coReloadBuiltInAsset(_scene));
		yield return StartCoroutine(coReloadBuiltInSound(_scene));
		
		m_UIManager.ResetAll();

		m_TutorialManager.Clear();
		if (_scene == SceneName.lobby || _scene == SceneName.battleNet)
		{
			m_TutorialManager.InitOnce();
			m_ArrowManager.HideArrowAll();
		}

		BlurBehind.SetPause(false);

		if (_scene == SceneName.login)
		{
			Action<float> progressHandler = delegate (float progress) {
											UIManager.Instance.SetProgressText(progress);
									};

			Action startHandler = delegate() {
											SetCurrentScene(_scene);
											m_LobbyStartOption = eLobbyStartOption.none;
											m_WorldCamera = Camera.main;

											if (m_login_controller == null)
											{
												GameObject go = new GameObject("LoginController");
												m_login_controller = go.AddComponent<LoginController>();
											}
											Util.StartSafeCoroutine(this, m_login_controller.coInitOnce());
								};

			LoadLevelAsync(_scene, progressHandler, startHandler);
		}
		else if (_scene == SceneName.lobby)
		{
			if (BattleNet.Instance != null)
			{
				BattleNet.Instance.Reset();
			}

			Action<float> progressHandler = delegate (float progress) {
										float percent = progress * SoulzMain.SCENE_LOAD_PERCENT;
										UIManager.Instance.SetProgressText(percent);
									};

			Action startHandler = delegate() {
											UIManager.Instance.SetProgressText(SoulzMain.SCENE_LOAD_PERCENT);
											SetCurrentScene(_scene);
											m_WorldCamera = Camera.main;
											m_lobby_controller.enabled = true;
											
											Util.StartSafeCoroutine(this, m_lobby_controller.coInitOnce());
								};

			LoadLevelAsync(_scene, progressHandler, startHandler);
		}
		else if (_scene == SceneName.battleNet)
		{
			Action<float> progressHandler = delegate (float progress) {
										float percent = progress * SoulzMain.SCENE_LOAD_PERCENT;
										UIManager.Instance.SetProgressText(percent);
									};
			Action startHandler = delegate() {
											UIManager.Instance.SetProgressText(SoulzMain.SCENE_LOAD_PERCENT);
											SetCurrentScene(_scene);
											m_WorldCamera = GameObject.Find("BattlenetWorldManager/CameraRoot/Main Camera").GetComponent<Camera>();
											if (m_WorldCamera.GetComponent<BattleCameraAniEvent>() == null)
											{
												m_WorldCamera.gameObject.AddComponent<BattleCameraAniEvent>();
											}
											m_battlenet_controller.gameObject.SetActive(true);
											m_battlenet_controller.enabled = true;
											Util.StartSafeCoroutine(this, m_battlenet_controller.coInitOnce());
								};

			LoadLevelAsync(_scene, progressHandler, startHandler);
		}
	}

	void SetCurrentScene(SceneName loaded_scene)
	{
		s_SceneCurrent = loaded_scene;

		if (UILoginLoading != null)
		{
			Destroy(UILoginLoading);
			DestoryStartBG();
		}
	}

	public void DestoryStartBG()
	{
		Transform start_bg = UIManager.Instance.transform.Find("StartBG");

		if (start_bg != null)
		{
			Destroy(start_bg.gameObject);
		}
	}

	public static SceneName GetActiveScene()
	{
		if (s_IsChangingScene)
		{
			return SceneName.none;
		}

		return s_SceneCurrent;
	}

	public static bool IsActiveScene(SceneName _scene)
	{
		return (s_SceneCurrent == _scene);
	}

	public void ChangeScene_Complete(SceneName loaded_scene)
	{
		s_IsChangingScene = false;
		m_UIManager.ChangeScenePost(loaded_scene);

		if (loaded_scene == SceneName.lobby)
		{
		}
	}

	public void DisableWorldCamera()
	{
		if (m_WorldCamera == null)
		{
			return;
		}

		m_WorldCamera.enabled = false;
	}

	public void EnableWorldCamera()
	{
		if (m_WorldCamera == null)
		{
			return;
		}

		m_WorldCamera.enabled = true;
	}

	public Camera GetWorldCamera()
	{
		return m_WorldCamera;
	}

	public Net GetNet()
	{
		return m_Net;
	}

	public BattleNet GetBattleNet()
	{
		return m_BattleNet;
	}

	public EventSystem GetEventSystem()
	{
		return m_EventSystem;
	}

	void Update()
	{
		if (s_IsChangingScene)
		{
			return;
		}
		
		InputProcess();
	}

	public bool EnableInput()
	{
		if (m_UIManager == null)
		{
			return false;
		}
		if (m_UIManager != null && m_UIManager.IsActiveLoadingUI())
		{
			return false;
		}
		if (InputDelayManager.Instance.HasDelay())
		{
			return false;
		}

		return true;
	}

	void InputProcess()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (EnableInput() && !UIManager.Instance.OnEscapeKeyPress())
			{
				if (s_SceneCurrent == SceneName.login || s_SceneCurrent == SceneName.lobby)
				{
					QuitApp();
				}
				else if (s_SceneCurrent == SceneName.battleNet)
				{
					m_battlenet_controller.OnEscapeKeyPress();
				}
			}
		}

		if (Util.GetPointDown() && EnableInput())
		{
			Util.StartSafeCoroutine(this, Util.DragOrTapEvent(OnPointDown, OnTap, OnDragBegan, OnDrag, OnDragEnd));
			m_wasPointDown = true;  // 탭 후 뗄 때만 이벤트 처리하도록 변경.
		}
	}

	void OnPointDown(Vector2 _point)
	{
	}

	void OnTap(Vector2 _position)
	{
	}

	void OnDragBegan(Vector2 _position)
	{
	}

	void OnDrag(Vector2 _position)
	{
	}

	void OnDragEnd(Vector2 _position)
	{
	}

	public Camera GetUICamera()
	{
		return m_UICamera;
	}

	public void QuitApp()
	{
		string message			= TableUtil.GetString(1000000013);
		int layout			= 2;
		string message_custom	= message;

		UIPopUp_QuitApp.ShowUIHelper ((UIPopUp_QuitApp.eLayout)layout, message_custom, delegate(UIPopUp_QuitApp.eAskResult __ask_result)
		{
			if (__ask_result == UIPopUp_QuitApp.eAskResult.Yes)
			{
				Application.Quit();
			}
			else if (__ask_result == UIPopUp_QuitApp.eAskResult.MoreGames)
			{
				NewHiveManager.Instance.ShowHiveDialog(hive.HiveDialogType.GAME);
			}
		});
	}

	public void OnApplicationQuit()
	{
		if (Application.isEditor && m_BattleNet != null)
		{
			m_BattleNet.Disconnect();
		}

		if (Application.isEditor && dump_battlenet.Length > 0)
		{
			Dump.Instance.CreateDumpFile("_dump_battlenet", dump_battlenet.ToString());
		}
	}

	public void OnDestroy()
	{
	}
	
	public static bool IsChangingScene()
	{
		return s_IsChangingScene;
	}

	public void LoadLevelAsync(SceneName level_name, Action<float> progress_handler = null, Action complete_handler = null)
	{
		string levelName = level_name.ToString();

		if (level_name == SceneName.battleNet)
		{
			TBL.DataTable.Stage stageTable = TBL.Container<StageManager, Stage, int>.GetData(BattleNet.Instance.GetStageTid());
			BattleNet.Instance.m_mapFactor = TBL.Container<MapFactorManager, MapFactor, int>.GetData(stageTable.MapID);

			levelName = BattleNet.Instance.m_mapFactor.BattleScene;
		}
		
		Util.StartSafeCoroutine(this, _LoadLevelAsync(levelName, progress_handler, complete_handler));
	}

	IEnumerator _LoadLevelAsync(string level_name, Action<float> progress_handler = null, Action complete_handler = null)
	{
		SoulzUnityExtention.ClearAndDestroyImmediate(m_sceneObject);
		yield return StartCoroutine(coUnloadUnusedAssets("_LoadLevelAsync " + level_name));

		var tbl = Container<TBL.SceneTable.DefaultResourcesManager, TBL.SceneTable.DefaultResources, string>.GetData(level_name);
		if (tbl != null )
		{
			float collectProgress = 0.0f; 
			float count = tbl.Resources.FindAll((string x) =>
				{
					return !string.IsNullOrEmpty(x);
				}).Count + tbl.AssetBundlePath.FindAll(
				(string x) => {
					return !string.IsNullOrEmpty(x);
				}).Count;

			foreach (string path in tbl.Resources.Iter())
			{
				if (!string.IsNullOrEmpty(path))
				{
					ResourceRequest req = Resources.LoadAsync(path);
					while (!req.isDone)
					{
						if (progress_handler != null)
						{
							progress_handler((collectProgress + req.progress) / count);
						}
						yield return null;
					}
					collectProgress += 1.0f;

					GameObject go = Instantiate(req.asset) as GameObject;
					go.name = go.name.Replace("(Clone)", string.Empty);
					m_sceneObject.Add(go);
				}
			}

			{
				for(int i=0; i<tbl.AssetBundlePath.Count; ++i)
				{
					var path = tbl.AssetBundlePath[i];
					var tag = tbl.AssetBundleTag[i];
					if (!string.IsNullOrEmpty(path))
					{
						AssetBundleType toTag = AssetBundleTypeUtil.FindAssetBundleTypeFromBundleTag(tag);
						Action<float> progressHandler = (progress) =>
						{
							if (progress_handler != null)
							{
								progress_handler((collectProgress + progress) / count);
							}
						};
						Action<UnityEngine.Object> completeHandler = asset =>
						{
							GameObject go = Instantiate(asset) as GameObject;
							go.name = go.name.Replace("(Clone)", string.Empty);
							m_sceneObject.Add(go);
						};

						yield return Util.StartSafeCoroutine(this, AssetBundleManager.Instance.coLoadAsync<GameObject>(toTag, path, (Action<float>)progressHandler, (Action<UnityEngine.Object>)completeHandler));
						collectProgress += 1.0f;
					}
				}
			}

			Color ambientLight = Color.white;
			if (!string.IsNullOrEmpty(tbl.AmbientLight))
			{
				ColorUtility.TryParseHtmlString(tbl.AmbientLight, out ambientLight);
			}
			RenderSettings.ambientLight = ambientLight;
		}

		if (progress_handler != null)
		{
			progress_handler(1.0f);
		}

		if (complete_handler != null)
		{
			complete_handler();
		}
	}

	public IEnumerator coUnloadUnusedAssets(string _debug_tag)
	{
		float startTime = Time.time;
		GC.Collect();

		AsyncOperation resUnloadReq = Resources.UnloadUnusedAssets();
		while (!resUnloadReq.isDone)
		{
			yield return null;
		}
	}
	
	public static void AddDumpBattleNetPacket(string packet_type, params object[] args)
	{
		dump_battlenet.AppendFormat("{0}, begin ------------------------", packet_type);
		dump_battlenet.AppendLine();

		for (int i = 0; i < args.Length; i++)
		{
			string arg = string.Empty;
			if (args[i] == null)
			{
				arg = "null";
			}
			else
			{
				arg = args[i].ToString();
			}

			dump_battlenet.AppendFormat("args[ {0} ]:", i);
			dump_battlenet.AppendLine();
			dump_battlenet.Append(arg);
			dump_battlenet.AppendLine();
		}
		
		dump_battlenet.AppendLine();
		dump_battlenet.AppendLine(SoulzJson.ToJson(args[0]));

		dump_battlenet.AppendFormat("{0}, end ------------------------", packet_type);
		dump_battlenet.AppendLine();
		dump_battlenet.AppendLine();
		dump_battlenet.AppendLine();
		dump_battlenet.AppendLine();
	}

	public void SetPointDownFlag(bool flag)
	{
		m_wasPointDown = flag;
	}

	public bool WasPointDown()
	{
		return m_wasPointDown;
	}
	
	public static IEnumerator coGoToTitle(string _reason)
	{
		UIPopUp_NetworkUnstable.ShowUIHelper(UIPopUp_NetworkUnstable.eOpenType.Ok, _reason);


		while ( UIManager.Instance.IsActiveUI<UIPopUp_NetworkUnstable>())
		{
			yield return null;
		}

		SoulzMain.Instance.ChangeScene(SceneName.login);
	}

	public string GetSoulzServerLoginType()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			if (m_JenkinsParam.GetHiveServer() == eHiveServerType.Sandbox)
			{
				return "android_sandbox";
			}
			else
			{
				return "android_live";
			}
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (m_JenkinsParam.GetHiveServer() == eHiveServerType.Sandbox)
			{
				return "ios_sandbox";
			}
			else
			{
				return "ios_live";
			}
		}
		
		return "unknown_login_type";
	}

	public bool HackSkipSoulzServerInit()
	{
		return false;
	}

	public static string GetJenkinsParamEditorPath()
	{
		return Application.dataPath + "/../jenkins_param.json";
	}

	public static bool IsShowLog()
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.m_JenkinsParam.IsShowLog();
	}

	public Transform GetSceneRoot()
	{
		return m_SceneRoot.transform;
	}

	public static bool IsNull()
	{
		return SoulzMain.s_Instance == null;
	}

	private bool								isResetLanguageProcess = false;
	private SafeCoroutine						m_coroutine = null;
	private SafeCoroutine						m_coDispatchEngagment = null;
	public void ResetLanguageProcess(SystemLanguage _langType, bool _isCheat, Action _callback)
	{
		if (isResetLanguageProcess) return;
		isResetLanguageProcess = true;

		SystemLanguage langType = PlayerPrefsManager.Option.SetLanguage(_langType, _isCheat);

		Net.Instance.SetLanguage(langType);

		InitTable.LocalTableLoad();

		UILoadingPanel.ShowUIHelper(eLoadingWaitType.WaitNetReq);
		Util.StopSafeCoroutine(this, m_coroutine);
		m_coroutine = null;
		m_coroutine = Util.StartSafeCoroutine(this, coResetLanguageProcess(_callback));
	}

	private IEnumerator coResetLanguageProcess(Action _callback)
	{
		if (SoulzData.hiveData.isHiveInitialized)
		{
			ProfileLoading.Begin();
			string language = GameUtil.GetHiveGameLanguage();
			hive.Configuration.setGameLanguage(language);
			ProfileLoading.End("coResetLanguageProcess(), hive.Configuration.setGameLanguage: " + language);
		}

		yield return Util.StartSafeCoroutine(this, UILocalizeManager.Instance.coResetLocalizeAll(() => { }));
		yield return Util.StartSafeCoroutine(this, UITextFontManager.Instance.coResetTextFontAll(() => { }));

		UIManager.Instance.RefreshQuestUI();
		UILoadingPanel.HideUIHelper();
		
		isResetLanguageProcess = false;
		
		if (_callback != null)
		{
			_callback();
		}
	}

	

	private IEnumerator coReloadBuiltInSound(SceneName _scene)
	{
		List<string> builtinAssetNameList = new List<string>();
		if (_scene == SceneName.login || _scene == SceneName.lobby)
		{
			builtinAssetNameList.Add(TableUtil.DefineSound.LobbyBGM);
		}

		foreach (string builtinAssetName in builtinAssetNameList)
		{
			if (AssetBundleManager.Instance.IsCachedAsset<AudioClip>(AssetBundleType.sound, builtinAssetName))
			{
				// 로컬 리소스에 이미 있으므로, 건너뜀.
				continue;
			}

			// 로컬 리소스에 없으므로, AssetBundle에서 로딩.
			yield return Util.StartSafeCoroutine(
					this, AssetBundleManager.Instance.coLoadBuiltinResourceAsync<AudioClip>(AssetBundleType.sound, builtinAssetName));
		}
	}
	
	public void OnSoulzServerLoginSuccess()
	{
		StartDispatchEngagment();
		
		bool tutorialExecuted = Instance.TryExcutePlayFirstTutorial();
		if (tutorialExecuted == false)
		{
			Instance.ChangeScene(SceneName.lobby);
		}

		if (SoulzData.hiveData.IsGuest())
		{
			PlayerPrefsManager.IncreaseGuestLoginCount();
		}
		else
		{
			PlayerPrefsManager.ResetGuestLoginCount();
		}
	}

	private void StartDispatchEngagment()
	{
		if (Application.isMobilePlatform == false)
		{
			return;
		}

		NewHiveManager.Instance.SetEngagementReady(true);
		Util.StopSafeCoroutine(this, m_coDispatchEngagment);
		m_coDispatchEngagment = Util.StartSafeCoroutine(this, coDispatchEngagment());
	}
	
	IEnumerator coDispatchEngagment()
	{
		while (true)
		{
			bool hasVid = string.IsNullOrEmpty(SoulzData.hiveData.vid) == false;
			if (SoulzData.hiveData.engagmentCouponQueue.Count > 0 && hasVid && (UIManager.Instance != null))
			{
				HiveEngagementCoupon data = SoulzData.hiveData.engagmentCouponQueue.Dequeue();
				string msg = string.Empty;
				eHiveErrorCoupon errorType = (eHiveErrorCoupon)data.code;
				string errorCodeForUser = NewHiveManager.ErrorCodeToString(errorType);
				switch (errorType)
				{
				case eHiveErrorCoupon._300:
				case eHiveErrorCoupon._301:
				case eHiveErrorCoupon._302:
				case eHiveErrorCoupon._303:
				case eHiveErrorCoupon._304:
				case eHiveErrorCoupon._305:
				case eHiveErrorCoupon._307:
				case eHiveErrorCoupon._308:
				case eHiveErrorCoupon._309:
				case eHiveErrorCoupon._310:
				case eHiveErrorCoupon._202:
				case eHiveErrorCoupon._203:
				case eHiveErrorCoupon._204:
					msg = string.Format("{0} {1}", TableUtil.GetString(1200003019), errorCodeForUser);
					break;

				case eHiveErrorCoupon._200:
				case eHiveErrorCoupon._201:
				case eHiveErrorCoupon._400:
				case eHiveErrorCoupon._401:
				case eHiveErrorCoupon._500:
				case eHiveErrorCoupon._501:
					msg = string.Format("{0} {1}", TableUtil.GetString(1200003020), errorCodeForUser);
					break;

				case eHiveErrorCoupon.Success:
					msg = TableUtil.GetString(1200003018);
					break;

				default:
					msg = string.Format("{0} {1}", TableUtil.GetString(1200003020), errorCodeForUser);
					break;
				}

				yield return Util.StartSafeCoroutine(this, UIManager.Instance.coShowDeepLinkSystemMsg(msg));
			}
			else
			{
				yield return new WaitForSeconds(1.0f);
			}
		}

	}

}
