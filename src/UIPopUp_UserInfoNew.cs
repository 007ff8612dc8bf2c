/*
 * Shows a popup with a player's profile, which may be the viewer's own: grade and experience,
 * battle grade, season stats, up to five hero cards, clan name and flag, and action buttons that
 * depend on how the viewer relates to that player. ShowUI or ShowUIHelper supplies a
 * Net.FindUserInfo record, and UpdateUI redraws everything from it. Friend, clan and role actions
 * call the network and then either replace or patch that record, or simply run UpdateUI again.
 * Button groups are lazily loaded parts: while a part name is still in partLoadList, UpdateUI
 * calls LoadPart for it and skips setting it up, and OnLoadedPart later wires its buttons and
 * calls UpdateUI again. InitOnce must run before any redraw, because it finds every child that
 * UpdateUI writes into.
 */
using System.Collections.Generic;
using TBL.DataTable;
using UnityEngine;
using UnityEngine.UI;

public class UIPopUp_UserInfoNew : UIPopupBase
{
    /// <summary>
    /// Last friend state passed to SetState. The clan branch of UpdateUI uses a separate local
    /// variable with the same name, which does not touch this field.
    /// </summary>
    Net.FriendState state;
    /// <summary>
    /// Maps each friend state to its button root under the FriendListButtons part. It is filled
    /// once in OnLoadedPart, and SetState toggles the roots through it.
    /// </summary>
    Dictionary<Net.FriendState, Transform> stateRoot = new Dictionary<Net.FriendState, Transform>();

    /// <summary>
    /// The profile being shown. ShowUI and ManagedRefresh replace it, UpdateRole patches its role
    /// in place, and HideUI hands it to the close callback.
    /// </summary>
    [SerializeField] private Net.FindUserInfo m_Data;
    /// <summary>
    /// Clan details from the last ClanInfo fetch in OnClanInfo_button. The join handlers read its
    /// uid and title, so they depend on that fetch having completed first.
    /// </summary>
    private Net.ClanInfoData m_clanInfoData;
    /// <summary>
    /// These four roots start as the prefixed children found in InitOnce. OnLoadedPart repoints
    /// each one to its loaded part root.
    /// </summary>
    private Transform FriendListButtons;
    private Transform GeneralButtons;
    private Transform ClanButtons;
    private Transform ClanInfo;
    private Transform UserInfo;
    private Text m_tag;

    private Image m_heroImage;
    private UISimbolHero m_simbolHeroChange;
    private Image m_HeroUnionIcon;

    private Image m_UserGradeIcon;
    private Text m_UserNick;
    private Text m_UserExpNum;
    private Slider m_UserExpGuageBar;

    private Image m_BattleGradeIcon;
    private Image m_BattleGradeStar;

    /// <summary>
    /// Five pooled hero card views created in InitOnce. UpdateUI fills them in order from the
    /// user's card list.
    /// </summary>
    private readonly List<UICardBase_N> m_TopHerosList = new List<UICardBase_N>();
    private Text m_TotalHeroCount;

    private Text m_Season_MMR_Current;
    private Text m_Season_MMR_Total;

    private Text m_Season_Win_Current;
    private Text m_Season_Win_Total;

    private Text m_Season_Rate_Current;
    private Text m_Season_Rate_Total;

    private Text m_Season_ArenaWin_Current;
    private Text m_Season_ArenaWin_Total;

    private Text m_clanName;
    private Image m_clanFlagImage;
    private UIClanInfo_Detail clanInfoUI;
    private GameObject m_simbolChangeBtn;
    private UISoulzButton m_closeButtonArea_Icon;

    public override bool IsParantClose()
    {
        return true;
    }

    /// <summary>
    /// Optional callback passed as the second ShowUI parameter. HideUI invokes it with the current
    /// m_Data.
    /// </summary>
    private OnClose_Delegate m_OnClose;
    /// <summary>
    /// ShowUI calls InitOnce every time, so this flag makes lookups, listeners and the pooled cards
    /// get created only on the first call.
    /// </summary>
    private bool m_Inited;

    /// <summary>
    /// Receives the user record as it stands when the popup closes, including any refresh or role
    /// change made while it was open.
    /// </summary>
    public delegate void OnClose_Delegate(Net.FindUserInfo _data);

    /// <summary>
    /// Finds and caches every child the redraw writes into, wires the fixed buttons and builds the
    /// hero pool. Every call after the first returns immediately.
    /// </summary>
    public override void InitOnce()
    {
        if (m_Inited)
        {
            return;
        }

        FriendListButtons = transform.Find("UIPopUp_UserInfoNew_FriendListButtons");
        GeneralButtons = transform.Find("UIPopUp_UserInfoNew_GeneralButtons");
        ClanButtons = transform.Find("UIPopUp_UserInfoNew_ClanButtons");
        ClanInfo = transform.Find("UIPopUp_UserInfoNew_ClanInfo");
        UserInfo = transform.Find("UserInfo");

        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "ClanInfo_button/btnArea").onClick.AddListener(() => OnClanInfo_button());
        m_tag = SoulzUnityExtention.FindChild<Text>(transform, "TagButton/Tag_text");

        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "TagButton/btnArea").onClick.AddListener(() => OnTag_button());
        // The background block, the close area and the close icon all route to OnClick_Cancel. The
        // icon's button is also kept so that ShowUI can register it with the tutorial.
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "block").onClick.AddListener(OnClick_Cancel);
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Close_button/btn_Area").onClick.AddListener(OnClick_Cancel);
        m_closeButtonArea_Icon = SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Close_button/Close");
        m_closeButtonArea_Icon.onClick.AddListener(OnClick_Cancel);

        m_heroImage = SoulzUnityExtention.FindChild<Image>(transform, "SimbolHero/HeroImg/HeroImg");
        m_HeroUnionIcon = SoulzUnityExtention.FindChild<Image>(transform, "SimbolHero/HeroImg/Union_Icon");
        // Cleared so that no leftover union icon shows before UpdateEmoticon assigns one.
        m_HeroUnionIcon.sprite = null;
        var selectRoot = transform.Find("UIPopUp_SimbolHeroSelect_root");
        // The symbol-hero selector is created from an asset bundle and parented under its root
        // with local layout kept. It gets a UISimbolHero component set to call UpdateEmoticon
        // after a change, and it starts hidden.
        GameObject fieldInfoPanel = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UIPopUp_SimbolHeroSelect");
        fieldInfoPanel.transform.SetParent(selectRoot, false);
        m_simbolHeroChange = fieldInfoPanel.AddComponent<UISimbolHero>();
        m_simbolHeroChange.SetChagetAction(UpdateEmoticon);
        m_simbolHeroChange.gameObject.SetActive(false);

        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "SimbolHero/Change/btnArea").onClick.AddListener(OnClick_ChangeEmotion);
        // Kept so UpdateUI can show the change button only on the viewer's own profile.
        m_simbolChangeBtn = transform.Find("SimbolHero/Change").gameObject;

        m_UserGradeIcon = SoulzUnityExtention.FindChild<Image>(transform, "UserInfo/UserGradeInfo/GradeIcon");
        m_UserNick = SoulzUnityExtention.FindChild<Text>(transform, "UserInfo/UserGradeInfo/UserID_text");
        m_UserExpNum = SoulzUnityExtention.FindChild<Text>(transform, "UserInfo/UserGradeInfo/EXPGuage/Exp_num");
        // Experience text and gauge start empty; UpdateUI fills them in from the grade table.
        m_UserExpNum.text = string.Empty;
        m_UserExpGuageBar = SoulzUnityExtention.FindChild<Slider>(transform, "UserInfo/UserGradeInfo/EXPGuage/ExpGuageBar");
        m_UserExpGuageBar.value = 0;

        m_BattleGradeIcon = SoulzUnityExtention.FindChild<Image>(transform, "UserInfo/UIPart_BattleGrade/GradeIcon");
        m_BattleGradeStar = SoulzUnityExtention.FindChild<Image>(transform, "UserInfo/UIPart_BattleGrade/GradeStar");

        m_TotalHeroCount = SoulzUnityExtention.FindChild<Text>(transform, "UserInfo/Heros/Point_num");

        m_Season_MMR_Current = SoulzUnityExtention.FindChild<Text>(transform, "UserInfo/MMRtInfo/Season_num");
        m_Season_MMR_Total = SoulzUnityExtention.FindChild<Text>(transform, "UserInfo/MMRtInfo/Max_num");
        m_Season_Win_Current = SoulzUnityExtention.FindChild<Text>(transform, "UserInfo/WinsInfo/Season_num");
        m_Season_Win_Total = SoulzUnityExtention.FindChild<Text>(transform, "UserInfo/WinsInfo/Total_num");
        m_Season_Rate_Current = SoulzUnityExtention.FindChild<Text>(transform, "UserInfo/RateInfo/Season_num");
        m_Season_Rate_Total = SoulzUnityExtention.FindChild<Text>(transform, "UserInfo/RateInfo/Total_num");
        m_Season_ArenaWin_Total = SoulzUnityExtention.FindChild<Text>(transform, "UserInfo/ArenaWinInfo/Max_num");
        m_Season_ArenaWin_Current = SoulzUnityExtention.FindChild<Text>(transform, "UserInfo/ArenaWinInfo/Season_num");

        m_clanName = SoulzUnityExtention.FindChild<Text>(transform, "UserInfo/UserGradeInfo/ClanTitle_text");
        m_clanName.text = string.Empty;
        m_clanFlagImage = SoulzUnityExtention.FindChild<Image>(transform, "ClanInfo_button/ClanFlag");

        // The grid is forced active. The five card views created under it start hidden until
        // UpdateUI gives them cards.
        var heroPanel = SoulzUnityExtention.FindChild<Transform>(transform, "UserInfo/HerosInfo/HerosGrid");

        heroPanel.gameObject.SetActive(true);

        for (int i = 0;i < 5; i++)
        {
            UICardBase_N heroIcon = SoulzFactory.Instance.CreateUICardPrefab_N(heroPanel, CardCategory.Hero);
            heroIcon.gameObject.SetActive(false);
            m_TopHerosList.Add(heroIcon);
        }

        // Title bar for this popup; its first two callbacks both close the popup.
        CreateTitleTop().InitOnce(() => HideUISelf(), () => HideUISelf(), null,PopUp_HelpPanel,null);
        m_Inited = true;
    }

    /// <summary>
    /// Runs when a lazily loaded part arrives, with the part's name. It wires that part's buttons,
    /// then redraws so the new part reflects m_Data.
    /// </summary>
    public override void OnLoadedPart(string str)
    {
        base.OnLoadedPart(str);
        if (str == "FriendListButtons")
        {
            // Dictionary.Add throws on a duplicate key, so this branch must run only once per
            // popup instance.
            stateRoot.Add(Net.FriendState.OnLine, transform.Find("FriendListButtons/Online"));
            stateRoot.Add(Net.FriendState.Offline, transform.Find("FriendListButtons/Offline"));
            stateRoot.Add(Net.FriendState.FriendRequestCancel, transform.Find("FriendListButtons/FriendRequestCancel"));
            stateRoot.Add(Net.FriendState.InBattle, transform.Find("FriendListButtons/InBattle"));
            stateRoot.Add(Net.FriendState.InObserve, transform.Find("FriendListButtons/InObserve"));
            stateRoot.Add(Net.FriendState.OnReplay, transform.Find("FriendListButtons/OnReplay"));

            FriendListButtons = transform.Find("FriendListButtons");

            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "FriendListButtons/Offline/Delete/btnArea").onClick.AddListener(() => OnFriendDelete());
            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "FriendListButtons/Online/BattleApply/btnArea").onClick.AddListener(() => OnBattleApply());
            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "FriendListButtons/Online/Delete/btnArea").onClick.AddListener(() => OnFriendDelete());
            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "FriendListButtons/InObserve/JoinObserve/btnArea").onClick.AddListener(() => OnJoinObserve());
            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "FriendListButtons/InObserve/Delete/btnArea").onClick.AddListener(() => OnFriendDelete());
            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "FriendListButtons/InBattle/Observe/btnArea").onClick.AddListener(() => OnObserve());
            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "FriendListButtons/InBattle/Delete/btnArea").onClick.AddListener(() => OnFriendDelete());
            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "FriendListButtons/FriendRequestCancel/Cancel/btnArea").onClick.AddListener(() => OnFriendRequestCancel());
            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "FriendListButtons/InviteClan/InviteClan/btnArea").onClick.AddListener(() => OnInviteClan());
            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "FriendListButtons/OnReplay/BattleApply/btnArea").onClick.AddListener(() => OnBattleApply());
            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "FriendListButtons/OnReplay/Delete/btnArea").onClick.AddListener(() => OnFriendDelete());
        }
        else if (str == "GeneralButtons")
        {
            GeneralButtons = transform.Find("GeneralButtons");

            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "GeneralButtons/InviteFriend/InviteFriend/btnArea").onClick.AddListener(() => OnAddFriend());
            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "GeneralButtons/AcceptFriend/AcceptFriend/btnArea").onClick.AddListener(() => OnAcceptFriend());
            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "GeneralButtons/AcceptFriend/Refuse/btnArea").onClick.AddListener(() => OnRefuseFriend());
            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "GeneralButtons/InviteClan/InviteClan/btnArea").onClick.AddListener(() => OnInviteClan());
        }
        else if (str == "ClanButtons")
        {
            ClanButtons = transform.Find("ClanButtons");

            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "ClanButtons/ManageInfo/Manage/btnArea").onClick.AddListener(() => OnManage());
            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "ClanButtons/Online/BattleApply/btnArea").onClick.AddListener(() => OnBattleApply());
            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "ClanButtons/InObserve/JoinObserve/btnArea").onClick.AddListener(() => OnJoinObserve());
            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "ClanButtons/InBattle/Observe/btnArea").onClick.AddListener(() => OnObserve());
            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "ClanButtons/ManageInfoGroup/Close/btn_Area").onClick.AddListener(() => OnManageClose());
            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "ClanButtons/ManageInfoGroup/Promote/btnArea").onClick.AddListener(() => OnManagePromote());
            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "ClanButtons/ManageInfoGroup/Demote/btnArea").onClick.AddListener(() => OnManageDemote());
        }
        else if (str == "ClanInfo")
        {
            // The clan panel and its three join buttons start hidden. OnClanInfo_button opens the
            // panel and picks which join button to show.
            ClanInfo = transform.Find("ClanInfo");
            ClanInfo.gameObject.SetActive(false);

            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "ClanInfo/Join_button/btnArea").onClick.AddListener(OnClick_Join);
            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "ClanInfo/JoinAdmission_button/btnArea").onClick.AddListener(OnClick_JoinAdmission);
            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "ClanInfo/JoinCancel_button/btnArea").onClick.AddListener(OnClick_JoinCancel);
            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "ClanInfo/ClanInfo_button/btnArea").onClick.AddListener(OnClanInfo_button);

            // clanInfoUI exists only after this part loads. OnClanInfo_button skips its fetch
            // while it is still null.
            clanInfoUI = ClanInfo.gameObject.AddComponent<UIClanInfo_Detail>();

            transform.Find("ClanInfo/Join_button").gameObject.SetActive(false);
            transform.Find("ClanInfo/JoinAdmission_button").gameObject.SetActive(false);
            transform.Find("ClanInfo/JoinCancel_button").gameObject.SetActive(false);

            transform.Find("ClanInfo/UIClanInfoDetail/Type/TypeSetting").gameObject.SetActive(false);

            ClanInfo.gameObject.SetActive(false);
        }

        UpdateUI();
    }

    /// <summary>
    /// Records the state and, once the FriendListButtons part has loaded, shows only the root that
    /// matches it.
    /// </summary>
    private void SetState(Net.FriendState _state, Net.FindUserInfo _userInfo)
    {
        state = _state;

        // stateRoot is filled only in OnLoadedPart, so indexing it while this part is pending
        // would throw KeyNotFoundException; only the field is updated.
        if (partLoadList.Contains("FriendListButtons"))
        {
            return;
        }

        // Casts 1 through 6 to FriendState and looks each value up, so the six keys added in
        // OnLoadedPart must cover exactly those values. For example, the state InBattle leaves
        // only the InBattle root active.
        for (int i = 1; i < 7; i++)
        {
            stateRoot[(Net.FriendState)i].gameObject.SetActive(state == (Net.FriendState)i);
        }

        // Without a status code, the live-status roots are forced off, so at most the Offline or
        // OnReplay root stays visible.
        if (!_userInfo.HasStatusCode())
        {
            stateRoot[Net.FriendState.OnLine].gameObject.SetActive(false);
            stateRoot[Net.FriendState.InObserve].gameObject.SetActive(false);
            stateRoot[Net.FriendState.InBattle].gameObject.SetActive(false);
            stateRoot[Net.FriendState.FriendRequestCancel].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fetches the user by uid and, on success, opens the popup with that record and the optional
    /// close callback. On failure nothing opens.
    /// </summary>
    public static void ShowUIHelper(uint user_uid, OnClose_Delegate _OnClose = null)
    {
        Net.Instance.GetUserInfo(user_uid, (success, ack) =>
        {
            if (success)
                UIManager.Instance.ShowUI_N<UIPopUp_UserInfoNew>(ack.user_info, _OnClose);
        }); 
    }

    /// <summary>
    /// Expects _params[0] to be a Net.FindUserInfo and _params[1] an OnClose_Delegate; the callback
    /// may be null.
    /// </summary>
    public override void ShowUI(params object[] _params)
    {
        // Must come before UpdateUI, because the redraw writes into the children cached there.
        InitOnce();

        base.ShowUI(_params);

        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIPopUp_UserInfoNew_CloseButton, m_closeButtonArea_Icon);

        m_TitleTopPanel.SetData(eTitleMenuID.Popui_UserInfo);

        m_Data = (Net.FindUserInfo)_params[0];
        m_OnClose = (OnClose_Delegate)_params[1];

        UpdateUI();
    }

    /// <summary>
    /// Fetches the shown user again by uid. On success it swaps in the new record and redraws; on
    /// failure the old view stays.
    /// </summary>
    public override void ManagedRefresh()
    {
        base.ManagedRefresh();
        Net.Instance.GetUserInfo(m_Data.user_uid, (success, ack) =>
        {
            if (success)
            {
                m_Data = ack.user_info;
                UpdateUI();
            }
        });
    }

    /// <summary>
    /// Rebuilds the whole view from m_Data. It runs on show, on refresh, when a part loads and
    /// after most action callbacks.
    /// </summary>
    private void UpdateUI()
    {
        // Every redraw returns to the profile view and closes the clan panel.
        ClanInfo.gameObject.SetActive(false);
        UserInfo.gameObject.SetActive(true);

        // 초대 가능 여부 확인
        bool isShowInviteClan = false;

        // Invite is shown only if the target has no clan and meets the clan grade requirement, and
        // the viewer is in a clan with role 1, 2 or 3. A viewer with role 0, or a target already
        // in a clan, hides it.
        if(m_Data.clan_uid == 0
            && m_Data.user_grade >= ContentsManager.Instance.GetClanRequireUserGrade()
            && SoulzData.mainData.t_user.clan_uid > 0
            && (SoulzData.mainData.t_user.clan_role == 1
            || SoulzData.mainData.t_user.clan_role == 2
            || SoulzData.mainData.t_user.clan_role == 3))
        {
            isShowInviteClan = true;
        }

        // The clan info button appears only when the target belongs to a clan.
        transform.Find("ClanInfo_button").gameObject.SetActive(m_Data.clan_uid > 0);

        m_tag.text = m_Data.tag;

        // On the viewer's own profile, no action group is shown; only the symbol change button is
        // available.
        if (m_Data.user_uid == SoulzData.mainData.t_user.user_uid)
        {
            FriendListButtons.gameObject.SetActive(false);
            GeneralButtons.gameObject.SetActive(false);
            ClanButtons.gameObject.SetActive(false);
            m_simbolChangeBtn.SetActive(true);
        }
        else
        {
            m_simbolChangeBtn.SetActive(false);

            if (SoulzData.IsMyFriend(m_Data.user_uid))
            {
                FriendListButtons.gameObject.SetActive(true);

                // The part is still pending, so it is requested here; OnLoadedPart will call
                // UpdateUI again to set it up.
                if (partLoadList.Contains("FriendListButtons"))
                {
                    LoadPart("FriendListButtons");
                }
                else
                {
                    FriendListButtons.Find("InviteClan").gameObject.SetActive(isShowInviteClan);
                }

                GeneralButtons.gameObject.SetActive(false);
            }
            else
            {
                FriendListButtons.gameObject.SetActive(false);
                GeneralButtons.gameObject.SetActive(true);

                if (partLoadList.Contains("GeneralButtons"))
                {
                    LoadPart("GeneralButtons");
                }
                else
                {
                    GeneralButtons.Find("InviteClan").gameObject.SetActive(isShowInviteClan);

                    // A status of 4 swaps the invite button for the accept/refuse pair.
                    if (m_Data.status == 4)
                    {
                        GeneralButtons.Find("InviteFriend").gameObject.SetActive(false);
                        GeneralButtons.Find("AcceptFriend").gameObject.SetActive(true);
                    }
                    else
                    {
                        GeneralButtons.Find("InviteFriend").gameObject.SetActive(true);
                        GeneralButtons.Find("AcceptFriend").gameObject.SetActive(false);
                    }
                }
            }

            // 클랜
            if (SoulzData.mainData.t_user.clan_uid > 0
                && SoulzData.mainData.t_user.clan_uid == m_Data.clan_uid
                && SoulzData.mainData.t_user.user_uid != m_Data.user_uid)
            {
                // Reached only when the viewer and the target share the same nonzero clan.
                if (partLoadList.Contains("ClanButtons")) 
                {
                    LoadPart("ClanButtons");
                }
                else
                {
                    // Manage is offered only when the viewer's role is nonzero and numerically
                    // lower than the target's. A viewer with role 1 looking at role 3 sees it;
                    // role 3 looking at role 1, or equal roles, hides it.
                    ClanButtons.gameObject.SetActive(true);

                    // 플레이어 매니지
                    if (SoulzData.mainData.t_user.clan_role != 0 
                        && SoulzData.mainData.t_user.clan_role < m_Data.clan_role)
                    {
                        // 플레이어(0)목록은 보이지 않도록 합니다
                        ClanButtons.Find("ManageInfo").gameObject.SetActive(true);
                        // The manage group starts collapsed; OnManage toggles it.
                        ClanButtons.Find("ManageInfoGroup").gameObject.SetActive(false);

                        // The demote label depends on whether the target's role is 4. For that
                        // role, OnManageDemote sends no request.
                        if (m_Data.clan_role == 4)
                        {
                            // 강등
                            SoulzUnityExtention.FindChild<Text>(ClanButtons, "ManageInfoGroup/Demote/Text").text = TableUtil.GetString(1100004110);
                        }
                        else
                        {
                            // 강등
                            SoulzUnityExtention.FindChild<Text>(ClanButtons, "ManageInfoGroup/Demote/Text").text = TableUtil.GetString(1100004109);
                        }
                    }
                    else
                    {
                        ClanButtons.Find("ManageInfo").gameObject.SetActive(false);
                        ClanButtons.Find("ManageInfoGroup").gameObject.SetActive(false);
                    }

                    // 접속 상태
                    if (SoulzData.IsMyFriend(m_Data.user_uid))
                    {
                        // For friends, the status buttons come from FriendListButtons, so the clan
                        // copies are hidden.
                        ClanButtons.Find("Online").gameObject.SetActive(false);
                        ClanButtons.Find("InObserve").gameObject.SetActive(false);
                        ClanButtons.Find("InBattle").gameObject.SetActive(false);
                    }
                    else
                    {
                        // Builds a bitmask: 1 means online, 2 in battle, 4 observing. For example,
                        // online and in battle gives 3, which shows Online and InBattle and hides
                        // InObserve.
                        int state = 0;

                        if (SoulzData.IsOnlineState(m_Data))
                        {
                            state = 1;
                        }

                        if (SoulzData.IsBattle(m_Data))
                        {
                            state += 2;
                        }

                        if (SoulzData.IsObserve(m_Data))
                        {
                            state += 4;
                        }

                        ClanButtons.Find("Online").gameObject.SetActive((state & 1) == 1);
                        ClanButtons.Find("InBattle").gameObject.SetActive((state & 2) == 2);
                        ClanButtons.Find("InObserve").gameObject.SetActive((state & 4) == 4);
                    }
                }
            }
            else
            {
                ClanButtons.gameObject.SetActive(false);
            }
        }

        // 계정 랭크
        UserGrade gradeData = TableUtil.GetPlayerGrade(m_Data.user_grade);
        // The grade row uses the table entry for user_grade, which is also read below for the
        // experience math.
        m_UserGradeIcon.sprite = TableUtil.GetPlayerGradeImage(m_Data.user_grade);
        m_UserNick.text = m_Data.nick;

        // 계정 경험치
        int currentExp = m_Data.exp - gradeData.ExpOffset;
        // Progress is measured within the current grade, and the floor of 1 keeps the division
        // defined. For example, exp 1500 with ExpOffset 1000 and TrainTime4Next 2000 gives
        // "500/2000" and a gauge of 0.25; a TrainTime4Next of 0 gives a divisor of 1.
        int max = Mathf.Max(gradeData.TrainTime4Next, 1);
        m_UserExpNum.text = Util.Format("{0}/{1}", currentExp, max);
        m_UserExpGuageBar.value = (float)currentExp / (float)max;

        // 배틀 랭크
        var battleGradeData = GameUtil.GetBattleGrade(m_Data.ladder_grade);
        // The battle grade icon comes from the table entry for ladder_grade.
        m_BattleGradeIcon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.BattleGrade_Icon, battleGradeData.GradeIcon);

        // Grades with no star icon hide the star; otherwise its sprite and tint come from the
        // table.
        if (string.IsNullOrEmpty(battleGradeData.StarIcon))
        {
            m_BattleGradeStar.gameObject.SetActive(false);
        }
        else
        {
            m_BattleGradeStar.gameObject.SetActive(true);
            m_BattleGradeStar.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.BattleGrade_Icon, battleGradeData.StarIcon);
            m_BattleGradeStar.color = Util.GetColor(battleGradeData.StarColor);
        }

        // 시즌 전적 정보
        m_TotalHeroCount.text = m_Data.hero_activate_count.ToString();

        m_Season_MMR_Current.text = m_Data.mmr.ToString();
        m_Season_MMR_Total.text = m_Data.mmr_max.ToString();

        m_Season_Win_Current.text = m_Data.season_battle_win_count.ToString();
        m_Season_Win_Total.text = m_Data.battle_win_count.ToString();

        m_Season_Rate_Current.text = m_Data.winning_streak.ToString();
        m_Season_Rate_Total.text = m_Data.winning_streak_max.ToString();

        m_Season_ArenaWin_Current.text = m_Data.arena_ticket_win.ToString();
        m_Season_ArenaWin_Total.text = m_Data.arena_win_count.ToString();

        m_clanName.text = m_Data.clan_name;
        m_clanFlagImage.sprite = GameUtil.GetFlagImage(m_Data.clan_flag);

        // Cards are taken in order, and slots past the end of the list are hidden. With 3 cards,
        // slots 0 to 2 get cards and slots 3 and 4 are hidden. A card with tier 0 or less still
        // gets its data and click handler but stays hidden.
        var queue = new Queue<Net.CardData>(m_Data.cards);

        for (int i = 0; i < m_TopHerosList.Count; i++)
        {
            if (queue.Count <= 0)
            {
                m_TopHerosList[i].gameObject.SetActive(false);
            }
            else
            {
                Net.CardData cardData = queue.Dequeue();

                if (cardData.tier > 0)
                {
                    m_TopHerosList[i].gameObject.SetActive(true);
                }
                else
                {
                    m_TopHerosList[i].gameObject.SetActive(false);
                }

                m_TopHerosList[i].SetData(cardData);
                m_TopHerosList[i].m_clickData = OnClick_TopHero;
            }
        }

        // 친구 목록
        bool isOnline = SoulzData.IsOnlineState(m_Data);
        // An offline user falls back to the Offline root unless a friend request is pending. In
        // that case FriendRequestCancel is kept, and its root holds the Cancel button.
        Net.FriendState friendState = SoulzData.GetFriendState(m_Data);

        if (isOnline || friendState == Net.FriendState.FriendRequestCancel)
        {
            SetState(friendState, m_Data);
        }
        else
        {
            SetState(Net.FriendState.Offline, m_Data);
        }

        string content = Util.Format(TableUtil.GetString(1000018025), m_Data.nick);
        // The content line is blank for the viewer's own profile, for an offline user or when
        // there is no status code. Otherwise it is the table string formatted with the nick.
        if (m_Data.user_uid == SoulzData.mainData.t_user.user_uid || !isOnline || !m_Data.HasStatusCode())
        {
            SoulzUnityExtention.FindChild<Text>(transform, "Content_Text").text = string.Empty;
        }
        else
        {
            SoulzUnityExtention.FindChild<Text>(transform, "Content_Text").text = content;
        }

        // Current_Text picks one string from four cases: offline, in battle (split into "single"
        // and any other mode), replay, or otherwise.
        if (!isOnline)
        {
            SoulzUnityExtention.FindChild<Text>(transform, "Current_Text").text = TableUtil.GetString(1000018022);
        }
        else if (friendState == Net.FriendState.InBattle)
        {
            if (m_Data.battle_mode == "single")
            {
                SoulzUnityExtention.FindChild<Text>(transform, "Current_Text").text = TableUtil.GetString(1000018024);
            }
            else
            {
                SoulzUnityExtention.FindChild<Text>(transform, "Current_Text").text = TableUtil.GetString(1000018023);
            }
        }
        else if (friendState == Net.FriendState.OnReplay)
        {
            SoulzUnityExtention.FindChild<Text>(transform, "Current_Text").text = TableUtil.GetString(1200001556);
        }
        else
        {
            SoulzUnityExtention.FindChild<Text>(transform, "Current_Text").text = TableUtil.GetString(1000018021);
        }

        UpdateEmoticon();

        // Runs only once the FriendListButtons root exists under this transform.
        if (transform.Find("FriendListButtons") != null)
        {
            bool isFirstCardSelect = TutorialManager.Instance.IsClearTutorial_FirstDeckSelect();

            // The battle apply buttons are visible only after the first deck-select tutorial has
            // been cleared.
            transform.Find("FriendListButtons/Online/BattleApply").gameObject.SetActive(isFirstCardSelect);
            transform.Find("FriendListButtons/OnReplay/BattleApply").gameObject.SetActive(isFirstCardSelect);

            var btnBattle = transform.Find("FriendListButtons/Online/BattleApply/btnArea").GetComponent<UISoulzButton>();

            // The battle button uses the normal layout only when the target's battle_mode is
            // "free_battle"; any other mode gets the disabled layout.
            if (m_Data.battle_mode == "free_battle")
            {
                btnBattle.SetLayoutNormal();
            }
            else
            {
                btnBattle.SetLayoutDisable();
            }
        }
    }

    private void OnClick_ChangeEmotion()
    {
        // Opens the selector created in InitOnce. When the selection changes, the selector calls
        // UpdateEmoticon.
        m_simbolHeroChange.ShowUI();
    }

    /// <summary>
    /// Shows the selected symbol hero. On the viewer's own profile it reads local user data instead
    /// of m_Data, so a change made through the selector shows without fetching again. If the id has
    /// no emoticon data, the previous sprites stay.
    /// </summary>
    public void UpdateEmoticon()
    {
        int emoticon_id = m_Data.select_emoticon;

        if (m_Data.user_uid == SoulzData.mainData.t_user.user_uid)
        {
            emoticon_id = SoulzData.mainData.t_user.select_emoticon;
        }

        var data = EmotionManager.GetData(emoticon_id);

        if (data == null)
        {
            return;
        }

        m_heroImage.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.CardHeroQuick, data.SimbolHeroImage);
        m_HeroUnionIcon.sprite = GameUtil.GetUnionSprite((eUnion)data.UnionID);
    }

    public override void HideUI()
    {
        // Hides the base popup first, then passes the current m_Data to the close callback, then
        // hides the selector.
        base.HideUI();

        if (m_OnClose != null)
        {
            m_OnClose(m_Data);
        }

        m_simbolHeroChange.HideUI();

    }

    private void OnClick_Cancel()
    {
        HideUISelf();
    }

    public override void OnEscapeKeyPress()
    {
        // Escape behaves exactly like the close buttons.
        OnClick_Cancel();
    }

    /// <summary>
    /// Opens card info for the clicked card, with left/right navigation over all of m_Data.cards,
    /// including hidden low-tier cards.
    /// </summary>
    private void OnClick_TopHero(int _tid, Net.CardData _card_data)
    {
        UIPopUp_CardInfo.NaviCallback navi = new UIPopUp_CardInfo.NaviCallback();

        CircularQueue<Net.CardData> naviQueue = new CircularQueue<Net.CardData>(m_Data.cards);

        // A null result from the queue is ignored, so the panel keeps its current card.
        navi.onClickLeft = (__panel) =>
        {
            Net.CardData cardData = naviQueue.Prev();

            if (cardData != null)
            {
                __panel.ReloadUI(cardData.tid, cardData);
            }
        };

        navi.onClickRight = (__panel) =>
        {
            Net.CardData cardData = naviQueue.Next();

            if (cardData != null)
            {
                __panel.ReloadUI(cardData.tid, cardData);
            }
        };

        UIPopUp_CardInfo.ShowUIHelper(UIPopUp_CardInfo.eOpenType.None, _tid, _card_data, navi);
        // The index is set to the clicked card, matched by tid, so the first left or right step
        // starts from it.
        naviQueue.SetCurrentIndex(naviQueue.FindIndex((it) => it.tid == _card_data.tid));
    }

    private void OnFriendDelete()
    {
        // On success, redraws and refreshes the friend panel if one is open; on failure the view
        // is left unchanged.
        Net.Instance.DeleteFriend(m_Data.user_uid, (success) =>
        {
            if (success)
            {
                UpdateUI();

                if (UIManager.Instance.GetUI_N<UIFriendPanelNew2>() != null)
                {
                    UIManager.Instance.GetUI_N<UIFriendPanelNew2>().RefreshFriendList();
                }
            }
        });
    }

    private void OnBattleApply()
    {
        // Closes this popup and the friend, rank, clan member and clan panels, then opens the deck
        // panel in friend-battle mode aimed at this user.
        HideUISelf();

        UIManager.Instance.HideUI_N<UIFriendPanelNew2>();
        UIManager.Instance.HideUI_N<UIRankPannel_renew>();
        UIManager.Instance.HideUI_N<UIPopUp_ClanMemberList>();
        UIManager.Instance.HideUI_N<UIClanPanel>();
        UIDeckPanel_New.ShowUIHelper(UIDeckPanel_New.eDeckOpenType.Battle_Friend, m_Data.user_uid, m_Data.nick, string.Empty, 0, false, true, () => { });
    }

    private void OnFriendRequestCancel()
    {
        // This callback ignores the success flag, so it redraws and refreshes the friend panel
        // whether or not the cancel worked.
        Net.Instance.CancelFriend(m_Data.user_uid, (success) =>
        {
            UpdateUI();

            if (UIManager.Instance.GetUI_N<UIFriendPanelNew2>() != null)
            {
                UIManager.Instance.GetUI_N<UIFriendPanelNew2>().RefreshFriendList();
            }
        });
    }

    private void OnObserve()
    {
        // Observe and join-observe make the same call, using the target's nick, battle mode, room
        // name and team.
        LobbyController.Instance.ConnectObserve(m_Data.nick, m_Data.battle_mode, m_Data.battle_room_name, m_Data.battle_team);
    }

    private void OnJoinObserve()
    {
        LobbyController.Instance.ConnectObserve(m_Data.nick, m_Data.battle_mode, m_Data.battle_room_name, m_Data.battle_team);
    }

    private void OnInviteClan()
    {
        // Once the invite call completes, shows an OK-only message formatted with the target's
        // nick; this callback takes no success flag.
        Net.Instance.ClanInvite(m_Data.user_uid, () =>
        {
            string title = Util.Format(TableUtil.GetString(1200001013), m_Data.nick);
            UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.Ok, title);
        });
    }

    ///////////////////// 친구

    private void OnAddFriend()
    {
        // On success, refreshes any open friend panel first, then redraws this popup.
        Net.Instance.AddFriend(m_Data.user_uid, (success, user) =>
        {
            if (success)
            {
                if (UIManager.Instance.GetUI_N<UIFriendPanelNew2>() != null)
                {
                    UIManager.Instance.GetUI_N<UIFriendPanelNew2>().RefreshFriendList();
                }

                UpdateUI();
            }
        });
    }

    private void OnAcceptFriend()
    {
        // Same flow as OnAddFriend, but accepts a pending request instead of sending one.
        Net.Instance.AcceptFriend(m_Data.user_uid, (success, user) =>
        {
            if (success)
            {
                if (UIManager.Instance.GetUI_N<UIFriendPanelNew2>() != null)
                {
                    UIManager.Instance.GetUI_N<UIFriendPanelNew2>().RefreshFriendList();
                }

                UpdateUI();
            }
        });
    }

    private void OnRefuseFriend()
    {
        // A successful refusal closes the popup; a failure leaves it open.
        Net.Instance.RefuseFriend(m_Data.user_uid, (success) =>
        {
            if (success)
            {
                HideUISelf();
            }
        });
    }

    /////////////////// 클랜

    private void OnManage()
    {
        // Does nothing while the part is pending, because ClanButtons would still point at the
        // initial child. Otherwise it toggles the manage group.
        if (partLoadList.Contains("ClanButtons"))
        {
            return;
        }

        bool isOn = ClanButtons.Find("ManageInfoGroup").gameObject.activeSelf;
        ClanButtons.Find("ManageInfoGroup").gameObject.SetActive(!isOn);
    }

    private void OnManageClose()
    {
        if (partLoadList.Contains("ClanButtons"))
        {
            return;
        }

        // Collapses the manage group; it is also skipped while the part is pending.
        ClanButtons.Find("ManageInfoGroup").gameObject.SetActive(false);
    }

    private void OnManagePromote()
    {
        // Sends a promote request; UpdateRole applies the returned role changes.
        Net.Instance.ClanChangeRole(m_Data.user_uid, true, UpdateRole);
    }

    private void OnManageDemote()
    {
        // For a target with role 4 no request is sent; any other role sends a demote request.
        if (m_Data.clan_role == 4)
        {
        }
        else
        {
            Net.Instance.ClanChangeRole(m_Data.user_uid, false, UpdateRole);
        }
    }

    /// <summary>
    /// Looks through the change list for this user, copies the new role into m_Data, redraws once
    /// and stops at the first match. If no entry matches, nothing changes.
    /// </summary>
    private void UpdateRole(List<Net.ChangeRoleData> change_list)
    {
        for (int i = 0; i < change_list.Count; i++)
        {
            if (change_list[i].user_uid == m_Data.user_uid)
            {
                m_Data.clan_role = change_list[i].role;
                UpdateUI();

                return;
            }
        }
    }

    private void OnTag_button()
    {
        // Copies the user's tag to the clipboard, then shows a confirmation message.
        UniPasteBoard.SetClipBoardString(m_Data.tag);
        UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001544));
    }

    private void OnClanInfo_button()
    {
        // Loads the clan panel part first if it is still pending.
        if (partLoadList.Contains("ClanInfo"))
        {
            LoadPart("ClanInfo");
        }

        // isOn is the state before the toggle. UserInfo takes that old value, so exactly one of
        // the two panels ends up active.
        bool isOn = ClanInfo.gameObject.activeSelf;
        ClanInfo.gameObject.SetActive(!isOn);
        UserInfo.gameObject.SetActive(isOn);

        // Fetches clan info only when opening the panel and only after clanInfoUI exists.
        if (!isOn && clanInfoUI != null)
        {
            Net.Instance.ClanInfo(m_Data.clan_uid, (Net.ClanInfoData clanInfo) =>
            {
                m_clanInfoData = clanInfo;
                clanInfoUI.SetInfo(clanInfo);

                //가입 / 가입 취소
                bool isHideJoin = SoulzData.mainData.t_user.clan_uid > 0 || SoulzData.mainData.t_user.user_grade < 5;
                // Join is hidden if the viewer is already in a clan or has grade below 5.
                // Otherwise, a match with pre_clan_uid shows cancel, join_type 0 shows direct join
                // and join_type 1 shows admission. Any other join_type leaves the buttons as they
                // were.
                if (isHideJoin)
                {
                    transform.Find("ClanInfo/Join_button").gameObject.SetActive(false);
                    transform.Find("ClanInfo/JoinAdmission_button").gameObject.SetActive(false);
                    transform.Find("ClanInfo/JoinCancel_button").gameObject.SetActive(false);
                }
                else if (clanInfo.clan_uid == SoulzData.mainData.t_user.pre_clan_uid)
                {
                    transform.Find("ClanInfo/Join_button").gameObject.SetActive(false);
                    transform.Find("ClanInfo/JoinAdmission_button").gameObject.SetActive(false);
                    transform.Find("ClanInfo/JoinCancel_button").gameObject.SetActive(true);
                }
                else if (clanInfo.join_type == 0)
                {
                    transform.Find("ClanInfo/Join_button").gameObject.SetActive(true);
                    transform.Find("ClanInfo/JoinAdmission_button").gameObject.SetActive(false);
                    transform.Find("ClanInfo/JoinCancel_button").gameObject.SetActive(false);
                }
                else if (clanInfo.join_type == 1)
                {
                    transform.Find("ClanInfo/Join_button").gameObject.SetActive(false);
                    transform.Find("ClanInfo/JoinAdmission_button").gameObject.SetActive(true);
                    transform.Find("ClanInfo/JoinCancel_button").gameObject.SetActive(false);
                }
            });
        }
    }

    private void OnClick_JoinAdmission()
    {
        // Admission and direct join send the same request with the stored clan uid and title, then
        // close through HideAll.
        Net.Instance.ClanJoin(m_clanInfoData.clan_uid, m_clanInfoData.title, HideAll);
    }

    private void OnClick_Join()
    {
        Net.Instance.ClanJoin(m_clanInfoData.clan_uid, m_clanInfoData.title, HideAll);
    }

    private void OnClick_JoinCancel()
    {
        // Cancels the viewer's pending membership, then closes through HideAll.
        Net.Instance.ClanCancelPreMember(HideAll);
    }

    private void HideAll()
    {
        // Closes the other-clan info popup and the member list along with this popup.
        UIManager.Instance.HideUI_N<UIPopUp_ClanInfo_other>();
        UIManager.Instance.HideUI_N<UIPopUp_ClanMemberList>();
        HideUISelf();
    }
}
