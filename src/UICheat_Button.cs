/*
 * Developer cheat overlay in which a toggle button shows or hides ten button groups. Their
 * handlers change time scale, frame rate, fog and language, or send cheat requests through Net and
 * BattleNet. InitOnce, called from Awake and guarded by m_inited, finds each group by a fixed
 * child path, hides it and binds its listeners. While the toggle is on, a coroutine checks once a
 * second which groups fit the panels UIManager reports active. Turning the toggle off hides every
 * group at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TBL;
using UnityEngine.UI;

public class UICheat_Button : UIBase
{
    GameObject m_btnGroup_General;
    GameObject m_btnGroup_General_2;
    GameObject m_btnGroup_Language;
    GameObject m_btnGroup_Tutorial;
    GameObject m_btnGroup_Battle;
    GameObject m_btnGroup_Challenge;
    GameObject m_btnGroup_Option;
    GameObject m_btnGroup_Quest;
    GameObject m_btnGroup_Login;
    GameObject m_btnGroup_Debug;

    /// <summary>
    /// Starts true to match a visible UI; OnClick_UI_OnOff flips it and passes it to
    /// UIManager.HideUIOnOff.
    /// </summary>
    bool m_uiOn = true;

    Text m_speed;

    Text m_fpsLockText;
    /// <summary>
    /// Starts true to match the "FPS LOCK" label set in InitOnce, so the first click unlocks.
    /// </summary>
    bool m_fpsLock = true;
    Text m_ColliderResizeText;

    bool m_inited;

    /// <summary>
    /// Maps each language to its button so OnClick_LanguageType can grey out the one chosen;
    /// InitOnce fills it with seven entries.
    /// </summary>
    Dictionary<SystemLanguage, UISoulzButton> m_languageBtnDic = new Dictionary<SystemLanguage, UISoulzButton>();

    public override void InitOnce()
    {
        // Returning early keeps AddListener from registering every handler a second time.
        if (m_inited)
            return;

        // The toggle button sits outside all groups, so it stays reachable while the groups are
        // hidden.
        SoulzUnityExtention.FindChild<UISoulzButton>(((Transform)transform), "btn_Toggle").onClick.AddListener(OnClick_Toggle);

        Transform comp_GeneralBtngroup = transform.Find("General_Button_group");
        m_btnGroup_General = comp_GeneralBtngroup.gameObject;
        m_btnGroup_General.SetActive(false);
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_GeneralBtngroup, "UI_OnOff/btn_Area").onClick.AddListener(OnClick_UI_OnOff);
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_GeneralBtngroup, "FPS_OnOff/btn_Area").onClick.AddListener(OnClick_FPS_OnOff);
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_GeneralBtngroup, "FPS_Lock/btn_Area").onClick.AddListener(OnClick_FPS_OnLock);
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_GeneralBtngroup, "Fog_OnOff/btn_Area").onClick.AddListener(OnClick_FOG_OnOff);
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_GeneralBtngroup, "Menu10/btn_Area").onClick.AddListener(OnMenu10);
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_GeneralBtngroup, "Menu11/btn_Area").onClick.AddListener(OnMenu11);
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_GeneralBtngroup, "Menu12/btn_Area").onClick.AddListener(OnMenu12);
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_GeneralBtngroup, "Menu13/btn_Area").onClick.AddListener(OnMenu13);
        // Each press shifts Time.timeScale by a quarter, and OnClick_TimeScale relabels the speed
        // text.
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_GeneralBtngroup, "Fast_Minus/btn_Area").onClick.AddListener(() => OnClick_TimeScale(-0.25f));
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_GeneralBtngroup, "Fast_Plus/btn_Area").onClick.AddListener(() => OnClick_TimeScale(0.25f));
        m_speed = SoulzUnityExtention.FindChild<Text>(comp_GeneralBtngroup, "Speed/Text");

        // The label shows timeScale relative to the table's base; for instance, a base of 2 and a
        // timeScale of 2 read as "Speed X1".
        float timeScale = Time.timeScale - (TableUtil.Define.TimeScaleBase - 1f);
        m_speed.text = "Speed X" + timeScale;

        m_fpsLockText = SoulzUnityExtention.FindChild<Text>(comp_GeneralBtngroup, "FPS_Lock/Text");
        m_fpsLockText.text = "FPS LOCK";

        m_btnGroup_General_2 = transform.Find("General_Button_group_2").gameObject;
        m_btnGroup_General_2.SetActive(false);
        SoulzUnityExtention.FindChild<UISoulzButton>(((Transform)transform), "General_Button_group_2/ContentsLock/btn_Area").onClick.AddListener(OnClick_ContentsLock);

        // Dictionary.Add throws on a repeated key, so the map is emptied before it is filled.
        m_languageBtnDic.Clear();
        Transform comp_LanguageBtngroup = transform.Find("Language_Button_group");
        m_btnGroup_Language = comp_LanguageBtngroup.gameObject;
        m_btnGroup_Language.SetActive(false);
        m_languageBtnDic.Add(SystemLanguage.Korean, SoulzUnityExtention.FindChild<UISoulzButton>(comp_LanguageBtngroup, "Korean/btn_Area"));
        m_languageBtnDic.Add(SystemLanguage.English, SoulzUnityExtention.FindChild<UISoulzButton>(comp_LanguageBtngroup, "English/btn_Area"));
        m_languageBtnDic.Add(SystemLanguage.Japanese, SoulzUnityExtention.FindChild<UISoulzButton>(comp_LanguageBtngroup, "Japan/btn_Area"));
        m_languageBtnDic.Add(SystemLanguage.French, SoulzUnityExtention.FindChild<UISoulzButton>(comp_LanguageBtngroup, "fr/btn_Area"));
        m_languageBtnDic.Add(SystemLanguage.German, SoulzUnityExtention.FindChild<UISoulzButton>(comp_LanguageBtngroup, "de/btn_Area"));
        m_languageBtnDic.Add(SystemLanguage.ChineseSimplified, SoulzUnityExtention.FindChild<UISoulzButton>(comp_LanguageBtngroup, "zh-rcn/btn_Area"));
        m_languageBtnDic.Add(SystemLanguage.ChineseTraditional, SoulzUnityExtention.FindChild<UISoulzButton>(comp_LanguageBtngroup, "zh-rtw/btn_Area"));
        foreach (var dic in m_languageBtnDic)
        {
            // The key is copied to a local so each lambda keeps its own language.
            SystemLanguage langType = dic.Key;
            dic.Value.onClick.AddListener(() => OnClick_LanguageType(langType));           
        }

        Transform comp_TutorialBtngroup = transform.Find("Tutorial_Button_group");
        m_btnGroup_Tutorial = comp_TutorialBtngroup.gameObject;
        m_btnGroup_Tutorial.SetActive(false);
        // CheatAll leaves the battle for the lobby, and CheatThis runs CheatWin; both go through
        // ClearCheat.
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_TutorialBtngroup, "CheatAll/btnArea").onClick.AddListener(() => ClearCheat(true));
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_TutorialBtngroup, "CheatThis/btnArea").onClick.AddListener(() => ClearCheat(false));

        Transform comp_BattleBtngroup = transform.Find("Battle_Button_group");
        m_btnGroup_Battle = comp_BattleBtngroup.gameObject;
        m_btnGroup_Battle.SetActive(false);
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_BattleBtngroup, "Win/btnArea").onClick.AddListener(OnClick_CheatWin);
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_BattleBtngroup, "Lose/btnArea").onClick.AddListener(OnClick_CheatLose);

        Transform comp_ChallengeBtngroup = transform.Find("Challenge_Button_group");
        m_btnGroup_Challenge = comp_ChallengeBtngroup.gameObject;
        m_btnGroup_Challenge.SetActive(false);
        // The group's root button clears challenges through OnCheatAll, and the three Tutorial
        // buttons replay challenges 1 to 3.
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_ChallengeBtngroup, "btnArea").onClick.AddListener(OnCheatAll);
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_ChallengeBtngroup, "Tutorial1/btnArea").onClick.AddListener(() => SoulzMain.Instance.Connect_ReplayChallenge(1));
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_ChallengeBtngroup, "Tutorial2/btnArea").onClick.AddListener(() => SoulzMain.Instance.Connect_ReplayChallenge(2));
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_ChallengeBtngroup, "Tutorial3/btnArea").onClick.AddListener(() => SoulzMain.Instance.Connect_ReplayChallenge(3));

        Transform comp_OptionBtngroup = transform.Find("Option_Button_group");
        m_btnGroup_Option = comp_OptionBtngroup.gameObject;
        m_btnGroup_Option.SetActive(false);
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_OptionBtngroup, "ReLogIn/btnArea").onClick.AddListener(OnClick_ReLogIn);
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_OptionBtngroup, "CheatSite/btnArea").onClick.AddListener(OnClick_GotoCheat);

        Transform comp_DailyBtngroup = transform.Find("DailyMission_button_group");
        m_btnGroup_Quest = comp_DailyBtngroup.gameObject;
        m_btnGroup_Quest.SetActive(false);
        // Indexes 1 to 3 pick a main quest whose tid is sent as a clear cheat.
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_DailyBtngroup, "CheatButton_group/ClearQuest1/btn_Area").onClick.AddListener(() => OnCheatClear(1));
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_DailyBtngroup, "CheatButton_group/ClearQuest2/btn_Area").onClick.AddListener(() => OnCheatClear(2));
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_DailyBtngroup, "CheatButton_group/ClearQuest3/btn_Area").onClick.AddListener(() => OnCheatClear(3));
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_DailyBtngroup, "CheatButton_group/renew/btn_Area").onClick.AddListener(() => OnCheatResetDailyQuest());

        Transform comp_LoginBtngroup = transform.Find("Login_Button_group");
        m_btnGroup_Login = comp_LoginBtngroup.gameObject;
        m_btnGroup_Login.SetActive(false);
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_LoginBtngroup, "animation/btn_Area").onClick.AddListener(() => OnLoginAnimationToggle());
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_LoginBtngroup, "gyro/btn_Area").onClick.AddListener(() => OnLoginGyroToggle());
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_LoginBtngroup, "gyro speed up/btn_Area").onClick.AddListener(() => OnLoginGyroSpeedUp());
        SoulzUnityExtention.FindChild<UISoulzButton>(comp_LoginBtngroup, "gyro speed down/btn_Area").onClick.AddListener(() => OnLoginGyroSpeedDown());

        m_btnGroup_Debug = transform.Find("Debug_Button_group").gameObject;
        m_btnGroup_Debug.SetActive(false);
        // The debug group is itself a button, and its Bg child starts hidden and is flipped on
        // each click.
        GameObject _debug_bg = transform.Find("Debug_Button_group/Bg").gameObject;
        _debug_bg.SetActive(false);
        m_debugText = SoulzUnityExtention.FindChild<Text>(((Transform)transform), "Debug_Button_group/Bg/Text");
        SoulzUnityExtention.FindChild<UISoulzButton>(((Transform)transform), "Debug_Button_group").onClick.AddListener(
            () =>
            {
                // activeInHierarchy is read after the flip, so it reports the new state while the
                // parent group is active. The panel's built-in asset is loaded before ShowUI.
                _debug_bg.gameObject.SetActive(!_debug_bg.gameObject.activeInHierarchy);
                if (_debug_bg.gameObject.activeInHierarchy)
                {
                    AssetBundleManager.Instance.LoadBuiltinResource<GameObject>(AssetBundleType.ui, typeof(UIDebugPanel).ToString());
                    UIManager.Instance.ShowUI<UIDebugPanel>();
                }
                else
                {
                    UIManager.Instance.HideUI_N<UIDebugPanel>();
                }
            }
            );

        // Set only after every lookup and binding has run.
        m_inited = true;
    }

    void OnCheatClear(int index)
    {
        Net.QuestData questData = SoulzData.GetMainQuest(index);

        // Sends the tid of the main quest at this index, as returned by SoulzData.GetMainQuest.
        Net.Instance.CheatClearQuest(questData.tid);
    }

    void OnCheatResetDailyQuest()
    {
        Net.Instance.CheatResetDailyQuest();
    }

    void OnClick_ReLogIn()
    {
        Net.Instance.IsRestoreLogin = false;

        // Only success shows an OK popup with the CHEATED string; on failure nothing is shown.
        Net.Instance.RestoreLogin(
            (__success) =>
            {
                if (__success)
                {
                    UIPopUp_AskPanel_General.ShowUIHelper(
                        UIPopUp_AskPanel_General.eOpenType.Ok,
                        TableUtil.GetString(eStringID.CHEATED),
                        null
                        );

                    return;
                }
            }
            );
    }

    void OnClick_GotoCheat()
    {
        // Opens the lobby server's admin path through Application.OpenURL.
        Application.OpenURL(Net.Instance.lobbyServerUrl + "admin/");
    }

    void OnCheatAll()
    {
        // Sends 25 to the challenge clear cheat. The callback stores the returned challenge_id as
        // the user's single_tutorial_tid, then shows the CHEATED popup.
        Net.Instance.CheatClearChallenge(25, (cheat) =>
        {
            SoulzData.mainData.t_user.single_tutorial_tid = cheat.challenge_id;

            UIChallengePanel ui_challenge = UIManager.Instance.GetUI_N<UIChallengePanel>();
            // ShowUI is run again only on a challenge panel that is already open, so it redraws
            // with the new tutorial tid.
            if (ui_challenge != null && ui_challenge.IsActiveUI())
            {
                ui_challenge.ShowUI();
            }
            UIPopUp_AskPanel_General.ShowUIHelper(
                UIPopUp_AskPanel_General.eOpenType.Ok,
                TableUtil.GetString(eStringID.CHEATED),
                null
                );
        }
        );
    }

    void OnClick_CheatWin()
    {
        // Win sends the player's own team to CheatWinLose, and lose sends the opponent's team.
        BattleNet.Instance.CheatWinLose(BattlenetController.Instance.m_myUser.Team);
    }
    void OnClick_CheatLose()
    {
        BattleNet.Instance.CheatWinLose(BattlenetController.Instance.m_opponentUser.Team);
    }


    /// <summary>
    /// true leaves the battle for the lobby; false counts as a win through CheatWin.
    /// </summary>
    void ClearCheat(bool all)
    {
        if (all)
        {
            BattlenetController.Instance.Disconnect_And_GoToLobby();
        }
        else
        {
            CheatWin();
        }
    }
    /// <summary>
    /// Challenges that replay from file are cleared locally through
    /// BattlenetController.ClearChallenge. Any other case, including a tid with no table row, sends
    /// a win cheat for the player's team.
    /// </summary>
    public static void CheatWin()
    {
        int challengeTid = BattleNet.Instance.GetChallengeTid();

        TBL.ChallengeTable.Challenge challengeData = TBL.Container<TBL.ChallengeTable.ChallengeManager, TBL.ChallengeTable.Challenge, int>.GetData(challengeTid);

        if (challengeData != null && DataTableExtention.IsReplayFromFile(challengeData))
        {
            BattlenetController.ClearChallenge(challengeData, false);
        }
        else
        {
            int myTeam = BattlenetController.Instance.m_myUser.Team;

            BattleNet.Instance.CheatWinLose(myTeam);
        }
    }

    /// <summary>
    /// In replay-from-file mode a lose cheat only logs a system message. Otherwise it sends the
    /// opponent's team as winner.
    /// </summary>
    public static void CheatLose()
    {
        int challengeTid = BattleNet.Instance.GetChallengeTid();

        TBL.ChallengeTable.Challenge challengeData = TBL.Container<TBL.ChallengeTable.ChallengeManager, TBL.ChallengeTable.Challenge, int>.GetData(challengeTid);

        if (challengeData != null && DataTableExtention.IsReplayFromFile(challengeData))
        {
            UIManager.Instance.LogSystemMsg("HACK: 리플레이 모드에서 패배치트는 작동하지않습니다.");
        }
        else
        {
			int opponentTeam = BattlenetController.Instance.m_opponentUser.Team;

            BattleNet.Instance.CheatWinLose(opponentTeam);
        }
    }

    // Use this for initialization
    protected override void Awake()
    {
        // InitOnce runs before base.Awake, so the groups and fields are in place before the base
        // class sets up.
        InitOnce();
        base.Awake();
    }

    IEnumerator coCheckToggle_True()
    {
        // The loop ends at the first check after m_toggle goes false.
        while (m_toggle)
        {
            CheckToggle_True();
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Hides all ten groups, but only while the toggle is off.
    /// </summary>
    void CheckToggle_False()
    {
        if (m_toggle == false)
        {
            m_btnGroup_General.SetActive(false);
            m_btnGroup_General_2.SetActive(false);
            m_btnGroup_Language.SetActive(false);
            m_btnGroup_Tutorial.SetActive(false);
            m_btnGroup_Battle.SetActive(false);
            m_btnGroup_Challenge.SetActive(false);
            m_btnGroup_Option.SetActive(false);
            m_btnGroup_Quest.SetActive(false);
            m_btnGroup_Login.SetActive(false);
            m_btnGroup_Debug.SetActive(false);
        }
    }

    /// <summary>
    /// General, General_2, Language and Debug always show. The other six groups show only while
    /// their matching panel is active, and the speed label is refreshed each pass.
    /// </summary>
    void CheckToggle_True()
    {
        if (m_toggle == true)
        {
            m_btnGroup_General.SetActive(true);
            m_btnGroup_General_2.SetActive(true);
            m_btnGroup_Language.SetActive(true);
            m_btnGroup_Tutorial.SetActive(UIManager.Instance.IsActiveUI<UIBattleTutorialPanel>());
            m_btnGroup_Battle.SetActive(UIManager.Instance.IsActiveUI<UIBattleHudNew>());
            m_btnGroup_Challenge.SetActive(UIManager.Instance.IsActiveUI<UIChallengePanel>());
            m_btnGroup_Option.SetActive(UIManager.Instance.IsActiveUI<UIOptionPanelNew>());
            m_btnGroup_Quest.SetActive(UIManager.Instance.IsActiveUI<UIQuestPanel>());
            m_btnGroup_Login.SetActive(UIManager.Instance.IsActiveUI<UILoginPanel>());
            m_btnGroup_Debug.SetActive(true);

            float timeScale = Time.timeScale - (TableUtil.Define.TimeScaleBase - 1f);
            m_speed.text = "Speed X" + timeScale;
        }
    }

    /// <summary>
    /// Starts false, matching the groups hidden in InitOnce.
    /// </summary>
    bool m_toggle = false;
    void OnClick_Toggle()
    {
        // Turning on starts the once-a-second refresh coroutine, and turning off hides everything
        // at once.
        m_toggle = !m_toggle;

        if (m_toggle == true)
        {
            Util.StartSafeCoroutine(this, coCheckToggle_True());
        }
        else
        {
            CheckToggle_False();
        }

    }


    void OnClick_UI_OnOff()
    {
        m_uiOn = !m_uiOn;
        UIManager.Instance.HideUIOnOff(m_uiOn);

        // This button is only reachable with the overlay open, so calling OnClick_Toggle here
        // closes the overlay along with the UI.
        if (m_uiOn == false)
            OnClick_Toggle();
    }

    void OnClick_UI_Main()
    {
        // Each of five lobby zone menu children under m_UIRootMain is looked up by path and has
        // its own activeSelf inverted.
        bool active = ((Transform)UIManager.Instance.m_UIRootMain).Find("UILobbyZoneMenu/UILobbyZoneMenu(Clone)/1Zone").gameObject.activeSelf;
        ((Transform)UIManager.Instance.m_UIRootMain).Find("UILobbyZoneMenu/UILobbyZoneMenu(Clone)/1Zone").gameObject.SetActive(!active);
        active = ((Transform)UIManager.Instance.m_UIRootMain).Find("UILobbyZoneMenu/UILobbyZoneMenu(Clone)/2Zone").gameObject.activeSelf;
        ((Transform)UIManager.Instance.m_UIRootMain).Find("UILobbyZoneMenu/UILobbyZoneMenu(Clone)/2Zone").gameObject.SetActive(!active);
        active = ((Transform)UIManager.Instance.m_UIRootMain).Find("UILobbyZoneMenu/UILobbyZoneMenu(Clone)/3Zone").gameObject.activeSelf;
        ((Transform)UIManager.Instance.m_UIRootMain).Find("UILobbyZoneMenu/UILobbyZoneMenu(Clone)/3Zone").gameObject.SetActive(!active);
        active = ((Transform)UIManager.Instance.m_UIRootMain).Find("UILobbyZoneMenu/UILobbyZoneMenu(Clone)/Navi").gameObject.activeSelf;
        ((Transform)UIManager.Instance.m_UIRootMain).Find("UILobbyZoneMenu/UILobbyZoneMenu(Clone)/Navi").gameObject.SetActive(!active);
        active = ((Transform)UIManager.Instance.m_UIRootMain).Find("UILobbyZoneMenu/UILobbyZoneMenu(Clone)/SlideArea").gameObject.activeSelf;
        ((Transform)UIManager.Instance.m_UIRootMain).Find("UILobbyZoneMenu/UILobbyZoneMenu(Clone)/SlideArea").gameObject.SetActive(!active);
    }
    void OnClick_FPS_OnOff()
    {
        // Does nothing when no FPS counter exists; otherwise its GameObject is shown or hidden.
        if (SoulzMain.Instance.m_fpsCounter != null)
        {
            SoulzMain.Instance.m_fpsCounter.gameObject.SetActive(!SoulzMain.Instance.m_fpsCounter.gameObject.activeSelf);
        }
    }

    void OnClick_FOG_OnOff()
    {
        RenderSettings.fog = !RenderSettings.fog;
    }

    void OnMenu10()
    {
        // Works only in the battleNet scene; it flips BlurBehind.pause.
        if (SoulzMain.GetActiveScene() != SceneName.battleNet)
            return;

        if (BlurBehind.pause == false)
            BlurBehind.pause = true;
        else
            BlurBehind.pause = false;
    }

    void OnMenu11()
    {
        // Flips the static card effect flag, then ManagedRefresh lets panels redraw with it.
        SoulzMain.m_cardEffect = !SoulzMain.m_cardEffect;
        UIManager.Instance.ManagedRefresh();
    }

    void OnMenu12()
    {
        if (SoulzMain.GetActiveScene() != SceneName.battleNet)
            return;

        // Passing true also collects inactive tiles, so a second press shows the tiles again.
        Tile_N[] comp_TroopAry = BattlenetController.Instance.m_boardManager.GetComponentsInChildren<Tile_N>(true);
        for (int i = 0; i < comp_TroopAry.Length; i++)
        {
            bool b = comp_TroopAry[i].gameObject.activeSelf;
            comp_TroopAry[i].gameObject.SetActive(!b);
        }
    }

    void OnMenu13()
    {
        if (SoulzMain.GetActiveScene() != SceneName.battleNet)
            return;

        // Flips every PawnTroop under the board, inactive ones included, so pressing again
        // restores them.
        PawnTroop[] comp_TroopAry = BattlenetController.Instance.m_boardManager.GetComponentsInChildren<PawnTroop>(true);
        for (int i = 0; i < comp_TroopAry.Length; i++)
        {
            bool b = comp_TroopAry[i].gameObject.activeSelf;
            comp_TroopAry[i].gameObject.SetActive(!b);
        }
    }

    void OnClick_ContentsLock()
    {
        ContentsManager.Instance.CheatToggleContentsLock();

        Text textLabel = SoulzUnityExtention.FindChild<Text>(((Transform)transform), "General_Button_group_2/ContentsLock/Text");
        // The label is set from the state read after the toggle, so it always describes the
        // current setting.
        if (ContentsManager.Instance.CheatIgnoreContentsLock())
            textLabel.text = "ignore contents lock";
        else
            textLabel.text = "apply contents lock";
    }

    void OnClick_FPS_OnLock()
    {
        m_fpsLock = !m_fpsLock;
        // Locked means 60 fps in the editor and 30 on a device; unlocked raises the target to 200.
        if (m_fpsLock)
        {
            m_fpsLockText.text = "FPS LOCK";
            if (Application.isEditor == true)
                Application.targetFrameRate = 60;
            else
                Application.targetFrameRate = 30;
        }
        else
        {
            m_fpsLockText.text = "FPS UNLOCK";
            Application.targetFrameRate = 200;
        }
    }

    void OnClick_TimeScale(float _timeScale)
    {
        // Adds to the current scale, so two plus presses from 1 give 1.5; the label is then
        // recomputed against the base.
        Time.timeScale += _timeScale;
        float timeScale = Time.timeScale - (TableUtil.Define.TimeScaleBase - 1f);
        m_speed.text = "Speed X" + timeScale;
    }

    void OnClick_LanguageType(SystemLanguage _langType)
    {
        // After the language reset finishes, the chosen language's button is greyed out and all
        // others are enabled.
        SoulzMain.Instance.ResetLanguageProcess(_langType, true, () =>
        {
            // 버튼 활성화
            foreach(var dic in m_languageBtnDic)
            {
                dic.Value.SetLayoutActive(dic.Key != _langType);
            }
        });
    }

    void OnLoginAnimationToggle()
    {
        Animation introAnimation = GameObject.Find("IntroAnimation").GetComponent<Animation>();
        if (introAnimation != null)
        {
            // Flips the intro Animation's enabled flag and writes "on" or "off" to the button
            // label.
            introAnimation.enabled = !introAnimation.enabled;

            SoulzUnityExtention.FindChild<Text>(((Transform)transform), "Login_Button_group/animation/Text").text = "ani " + (introAnimation.enabled == false ? "off" : "on");
        }
    }

    void OnLoginGyroToggle()
    {
        if (GyroCamera.instance != null)
        {
            // The gyro is flipped only while a GyroCamera instance exists.
            Input.gyro.enabled = !Input.gyro.enabled;

            SoulzUnityExtention.FindChild<Text>(((Transform)transform), "Login_Button_group/gyro/Text").text = "gyro " + (Input.gyro.enabled == false ? "off" : "on");
        }
    }

    void OnLoginGyroSpeedUp()
    {
        if (GyroCamera.instance != null)
        {
            // Steps by 0.1, and both the up and down labels are rewritten so they show the same
            // power.
            GyroCamera.instance.gyroPower += 0.1f;

            SoulzUnityExtention.FindChild<Text>(((Transform)transform), "Login_Button_group/gyro speed up/Text").text = "gyro + " + GyroCamera.instance.gyroPower;
            SoulzUnityExtention.FindChild<Text>(((Transform)transform), "Login_Button_group/gyro speed down/Text").text = "gyro - " + GyroCamera.instance.gyroPower;
        }
    }

    void OnLoginGyroSpeedDown()
    {
        if (GyroCamera.instance != null)
        {
            // Mirrors the speed-up handler with a 0.1 step down, and both labels are rewritten.
            GyroCamera.instance.gyroPower -= 0.1f;

            SoulzUnityExtention.FindChild<Text>(((Transform)transform), "Login_Button_group/gyro speed up/Text").text = "gyro + " + GyroCamera.instance.gyroPower;
            SoulzUnityExtention.FindChild<Text>(((Transform)transform), "Login_Button_group/gyro speed down/Text").text = "gyro - " + GyroCamera.instance.gyroPower;
        }
    }

    /// <summary>
    /// Found in InitOnce; until then SetDebugText does nothing.
    /// </summary>
    Text m_debugText;
    public void SetDebugText(string _str)
    {
        if (m_debugText != null)
        {
            m_debugText.text = _str;
        }
    }
}
