/*
 * Abstract base for tutorial popups. InitOnce finds the child buttons and attaches tutorial
 * component scripts to named children, keyed by component ID. UpdateUI then pushes the current
 * table row in m_tbl to the skip and block buttons, to every component and to the hand guide, and
 * spawns any guide prefab the row names. Button clicks go to TutorialManager. The stop path
 * depends on the subclass type and on whether a forced tutorial is playing. InitOnce must run
 * before UpdateUI and IsLockInput, because both use fields and dictionary entries it fills.
 */
using System.Collections.Generic;
using System.Linq;
using TBL;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class UITutorialPanelBase : UISystemPopupBase
{
    protected TBL.TutorialTable.Tutorial m_tbl;
    [SerializeField]
    protected int m_currClipIndex;
    protected GameObject m_Block_button;
    GameObject m_skipBtnRoot;
    protected Transform m_extraRoot;
	/// <summary>
	/// Holds one component per ID, because AddTutComp ignores an ID that is already present.
	/// </summary>
	protected Dictionary<eTutorialComponentID, UITutorialCompBase> m_tutCompDic = new Dictionary<eTutorialComponentID, UITutorialCompBase>();
    protected List<GameObject> m_createPrefabList = new List<GameObject>();

    //==============================================================================
    public override void InitOnce()
    {
        // state member variable
        m_skipBtnRoot = transform.Find("Skip_button").gameObject;

        // communication event handler
        transform.FindChild<UISoulzButton>("Skip_button/btnArena").onClick.AddListener(OnClick_Skip);
        // The block button starts hidden, and UpdateUI later toggles it per row with
        // IsActiveBlock.
        UISoulzButton block_btn = transform.FindChild<UISoulzButton>("Block_button");
        block_btn.onClick.AddListener(OnClick_TooltipBtn);
        m_Block_button = block_btn.gameObject;
        m_Block_button.SetActive(false);
        
        // Exit_button
        transform.FindChild<UISoulzButton>("Exit_button").onClick.AddListener(OnClick_Exit);

		UITutorialCompBase comp = null;
        // Each script is added at runtime to its named child and registered under a fixed ID.
        comp = transform.FindChild<Transform>("HeroTip_101").gameObject.AddComponent<UITutorialCompNpcTipNew>();
        AddTutComp(eTutorialComponentID.NpcTip_101, comp);
        comp = transform.FindChild<Transform>("HeroTip_102").gameObject.AddComponent<UITutorialCompNpcTipNew>();
        AddTutComp(eTutorialComponentID.NpcTip_102, comp);
        comp = transform.FindChild<Transform>("SystemTipRoot").gameObject.AddComponent<UITutorialCompSysTipNew>();
        AddTutComp(eTutorialComponentID.SysTip, comp);
        comp = transform.FindChild<Transform>("UITutorialGuide").gameObject.AddComponent<UITutorialCompGuide>();
        AddTutComp(eTutorialComponentID.Guide, comp);
        comp = transform.FindChild<Transform>("SmallTipsRoot").gameObject.AddComponent<UITutorialCompSmallTips>();
        AddTutComp(eTutorialComponentID.SmallTips, comp);

        // UpdateUI spawns no guide prefab, UI or world, while this is null.
        m_extraRoot = transform.FindChild<Transform>("Extra_root");
    }

    /// <summary>
    /// A null component or an ID already present is ignored, so the first registration wins.
    /// Otherwise the component's object is hidden and initialized with its ID before it is stored.
    /// </summary>
    protected void AddTutComp(eTutorialComponentID _instanceId, UITutorialCompBase _tutComp)
    {
        if (_tutComp == null)
        {
            return;
        }
        if (m_tutCompDic.ContainsKey(_instanceId))
        {
            return;
        }
        _tutComp.gameObject.SetActive(false);
        _tutComp.InitOnce(_instanceId);
        m_tutCompDic.Add(_instanceId, _tutComp);
    }

    protected void OnClick_TooltipBtn()
    {
        // Lobby panels always forward the click, with no network checks.
        if (this is UILobbyTutorialPanelN)
        {
            TutorialManager.Instance.OnClick_Tooltip();
            return;
        }
        // In the battleNet scene with a BattleNet instance, the click is forwarded only if the
        // connection is up, the row does not check the network, the mode is replay challenge, or
        // the battle ending tutorial is playing. Otherwise it is dropped.
        var isBattleNet = SoulzMain.IsActiveScene(SceneName.battleNet);
        if (isBattleNet && BattleNet.Instance != null)
        {
            var isConnected = BattleNet.Instance.IsConnected();
            var checkNetwork = m_tbl.CheckNetwork();
            var isReplayChallenge = BattleNet.Instance.GetBattleNetMode() == BattleNetMode.replay_challenge;
            var isPlayingEndingTutorial = TutorialManager.Instance.IsPlaying_BattleEnding_Tutorial();
            var msg = Util.Format(this.name + "::OnClick_TooltipBtn(), isConnected:{0}, checkNetwork:{1}, isReplayChallenge:{2}, isPlayingEndingTutorial:{3}",
                isConnected, checkNetwork, isReplayChallenge, isPlayingEndingTutorial);
            if (isConnected == true || checkNetwork == false || isReplayChallenge == true || isPlayingEndingTutorial == true)
            {
                TutorialManager.Instance.OnClick_Tooltip();
            }
        }
        else
        {
            // Outside the battleNet scene, or with no BattleNet instance, the click is always
            // forwarded.
            TutorialManager.Instance.OnClick_Tooltip();
        }
    }

    /// <summary>
    /// Returns true while either NPC tip object is active itself. Otherwise battle panels follow
    /// the row's UseInputLock and other panels return false. The indexers throw if InitOnce has not
    /// registered both NPC tips.
    /// </summary>
    public bool IsLockInput()
    {
        var compNx8 = m_tutCompDic[eTutorialComponentID.NpcTip_101];
        if (compNx8.gameObject.activeSelf == true)
        {
            return true;
        }
        var compNx12 = m_tutCompDic[eTutorialComponentID.NpcTip_102];
        if (compNx12.gameObject.activeSelf == true)
        {
            return true;
        }

        if (this is UIBattleTutorialPanel)
        {
            if (m_tbl != null && m_tbl.UseInputLock())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        return false;
    }


    protected virtual void UpdateUI()
    {
        if (m_tbl == null)
        {
            return;
        }

		// Example: SkipType 1 with Tooltip_Type 2 shows the skip button, while SkipType 1 with
		// Tooltip_Type 3 hides it.
		if (m_tbl.SkipType == 1 && m_tbl.Tooltip_Type != 3)
        {
            m_skipBtnRoot.SetActive(true);
        }
        else
        {
            m_skipBtnRoot.SetActive(false);
        }

        m_Block_button.SetActive(m_tbl.IsActiveBlock());
        
        // ui control
        var list = m_tutCompDic.Values.ToList();
        // Every registered component is handed the same row.
        foreach (var comp in list)
        {
            comp.Show(m_tbl);
        }

		UIManager.Instance.GetHandGuide().Show(m_tbl, TutorialManager.Instance.PickingTargetDic);
        
        // Prefabs spawned for the previous row are cleared before any new one is made, so guide
        // prefabs do not pile up across rows.
        m_createPrefabList.ClearAndDestroy();
        var imgType = (eTutorialImgGuideType)m_tbl.ImgGuide_Type;
        var hasPath = !string.IsNullOrEmpty(m_tbl.ImgGuide_Path);

		// UI
		if (m_extraRoot != null && imgType == eTutorialImgGuideType.CreatePrefab_UI)
        {
			// A UI guide prefab is parented under Extra_root and tracked so the next UpdateUI
			// clears it.
			if (hasPath)
			{
				var attach_root = m_extraRoot;
				var obj = SoulzFactory.Instance.CreateUIObject (AssetBundleType.ui, m_tbl.ImgGuide_Path, attach_root);
                if (obj != null)
                {
                    m_createPrefabList.Add(obj);
                }

                if (obj != null)
                {
                    // The names are compared ignoring case. Only these two prefab names get a
                    // UIActivateFollower bound to a popup type.
                    if (Util.EqualIgnoreCase(m_tbl.ImgGuide_Path, "UITutorial_TrainStart"))
                    {
                        obj.AddComponent<UIActivateFollower>().SetData(typeof(UIPopUp_TrainInfo));
                    }
					else if (Util.EqualIgnoreCase(m_tbl.ImgGuide_Path, "UITutorial_AskPop"))
					{
                        obj.AddComponent<UIActivateFollower>().SetData(typeof(UIPopUp_AskPanel_General));
                    }
                }
            }
        }
            
        // World
        if (m_extraRoot != null && imgType == eTutorialImgGuideType.CreatePrefab_World)
        {
            // A world prefab is parented to the world canvas instead of Extra_root, but Extra_root
            // must still exist. It also needs a BattlenetController instance and a world manager.
            if (hasPath && BattlenetController.Instance != null)
            {
                var worldManager = BattlenetController.Instance.GetWorldManager();
                if (worldManager != null)
                {
                    var worldCanvasRoot = worldManager.GetWorldCanvas();
                    var obj = SoulzFactory.Instance.CreateUIObject(AssetBundleType.ui, m_tbl.ImgGuide_Path, worldCanvasRoot);
                    if (obj != null)
                    {   
                        // The world canvas is switched on only when an object was actually
                        // created.
                        worldManager.SetActiveWorldCanvas(true);
                        m_createPrefabList.Add(obj);
                    }

                }
            }
        }
	}

    protected void OnClick_Exit()
    {
        OnClick_Exit_Process();
    }

    /// <summary>
    /// Subclasses define what the exit button does.
    /// </summary>
    protected abstract void OnClick_Exit_Process();

    /// <summary>
    /// During the battle ending tutorial, exit moves to the next clip. Otherwise it stops only when
    /// TutorialManager allows the escape key, and in every other case it does nothing.
    /// </summary>
    public void ExitTutorial()
    {
        if (TutorialManager.Instance.IsPlaying_BattleEnding_Tutorial() == true)
        {
            TutorialManager.Instance.PlayNextClip();
        }
        else if (TutorialManager.Instance.EnableEscKey() == true)
        {
            StopTutorial();
        }
    }


    // 튜토리얼 중단(끄기)
    public void StopTutorial()
    {
        // Battle panels hand off to the battle controller's escape handling and show no dialog
        // here.
        var isBattleTutorial = this is UIBattleTutorialPanel; 
        if (isBattleTutorial)
        {
            BattlenetController.Instance.EscapeProcess(false);
            return;
        }

		// During a forced tutorial, the confirmation also sends the player back to the login
		// scene.
		if (TutorialManager.Instance.IsPlayingForceTutorial())
		{
			StopTutorialAndGotoLoginDialog ();
			return;
		}

		StopTutorialDialog();
    }

	void StopTutorialDialog()
	{
		var tableMsg = TableUtil.GetString(eStringID.TutorialQuitGuide);
		UIPopUp_QuitApp.ShowUIHelper(UIPopUp_QuitApp.eLayout.YesNo, tableMsg, (__ask_result) =>
			{
				// Only Yes stops the tutorial; any other answer leaves it running.
				if (__ask_result == UIPopUp_QuitApp.eAskResult.Yes)
				{
					TutorialManager.Instance.Stop();
				}
			});
	}

    /// <summary>
    /// Static, so it can be called without a panel instance.
    /// </summary>
    public static void StopTutorialAndGotoLoginDialog()
    {
        var tableMsg = TableUtil.GetString(eStringID.TR_WARNING_TUTORIAL_QUIT);
        UIPopUp_QuitApp.ShowUIHelper(UIPopUp_QuitApp.eLayout.YesNo, tableMsg, (__ask_result) =>
            {
                if (__ask_result == UIPopUp_QuitApp.eAskResult.Yes)
                {
                    // The tutorial is stopped before the scene change to login.
                    TutorialManager.Instance.Stop();
                    SoulzMain.Instance.ChangeScene(SceneName.login);
                }
            });
    }

    void OnClick_Skip()
    {
        // Skip clicks are ignored when no tutorial is playing.
        if (TutorialManager.Instance.IsPlaying() == false)
        {
            return;
        }
        TutorialManager.Instance.OnClick_Skip();
    }

    public override bool DoDestoryWhenChangeScene() { return true; }
}
