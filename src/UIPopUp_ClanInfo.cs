/*
 * Unity UI components that fill clan screens: clan list rows, clan member rows with action
 * buttons, ranked clan rows, hero-card donation counters, a clan detail panel, and a base for clan
 * board message templates. Each component has a guarded InitOnce that looks up its child widgets
 * by hierarchy path and wires button listeners once; its SetData or SetInfo calls InitOnce first,
 * stores the record and writes the widgets. Clicks open other popups or send requests through
 * Net.Instance or LobbyController. The member row reads the shared SoulzData.mainData.t_user to
 * decide which action buttons the viewing player sees.
 */
using System;
using TBL;
using TBL.DataTable;
using UnityEngine;
using UnityEngine.UI;
using e_ClanRole = eClanRole;
using CLAN_ROLE = eClanRole;

/// <summary>
/// 클랜 리스트 칸.
/// </summary>
public class UICell_ClanList : MonoBehaviour
{
    /// <summary>
    /// The record currently shown; SetData compares against it by reference to skip redrawing the
    /// same object.
    /// </summary>
    Net.ClanInfoData    m_clanData;

    Text				m_clanTitle;
    Image				m_clanFlagImage;
    Text				m_memberCount;
    Text				m_clanPoint;

    public UICell_ClanList()
    {
    }

    public void InitOnce()
    {
        // The guard keeps the path lookups and AddListener calls to one run, so a click doesn't
        // fire OnClick_Root twice.
        if (is_inited)
            return;

        m_clanTitle			= transform.FindChild<Text>("Text/ClanTitle_Text");
        m_clanFlagImage		= transform.FindChild<Image>("ClanFlag/Image");
        // Clears the prefab's sprite so no flag is shown until SetData assigns one.
        m_clanFlagImage.sprite	= null;

        m_memberCount		= transform.FindChild<Text>("ClanInfo/Members/Member_num");
        m_clanPoint			= transform.FindChild<Text>("ClanInfo/ClanPoint/ClanPoint_num");

        var btn = transform.FindChild<UISoulzButton>("btnArea");
        btn.onClick.AddListener(OnClick_Root);

        is_inited = true;
    }

    public void SetData(Net.ClanInfoData _data)
    {
        InitOnce();
        // A reference check, so passing the same instance again skips the refresh even if its
        // fields changed. Passing null after a record stores null and returns with the widgets
        // left as they were.
        if (m_clanData == _data)
            return;

        m_clanData = _data;

        if (m_clanData == null)
            return;

        m_clanTitle.text			= m_clanData.title;
        m_clanFlagImage.sprite		= GameUtil.GetFlagImage(m_clanData.flag);
        m_clanPoint.text		    = m_clanData.point.ToString();

        // The limit comes from the clan factor table and is the same for every clan, e.g. 12
        // members and a limit of 30 give "12/30".
        int memberLimit = (int)TableUtil.GetClanFactorValue(eClanFactorType.MemberLimit);
        m_memberCount.text		    = string.Format("{0}/{1}", m_clanData.member, memberLimit);
    }

    void OnClick_Root()
    {
        // Passes whatever record is stored, which is null if SetData has only ever received null.
        UIPopUp_ClanInfo_other.ShowUIHelper(m_clanData);
    }
    bool is_inited = false;
}

public class UICell_ClanMember : MonoBehaviour
{
    /// <summary>
    /// The clan whose member list this row belongs to. SetData compares it with the viewer's
    /// clan_uid to decide whether any action buttons appear.
    /// </summary>
    int m_clanUid;

    /// <summary>
    /// Closes the three clan panels first, then opens the deck panel in friend-battle mode against
    /// this member's uid and nick.
    /// </summary>
    public void OnClick_BattleRequest()
    {
        UIManager.Instance.HideUI_N<UIPopUp_ClanInfo_other>();
        UIManager.Instance.HideUI_N<UIPopUp_ClanMemberList>();
        UIManager.Instance.HideUI_N<UIClanPanel>();
        UIDeckPanel_New.ShowUIHelper(UIDeckPanel_New.eDeckOpenType.Battle_Friend, m_memberData.user_uid, m_memberData.nick, string.Empty, 0, false, true, () => { });
    }

    public void OnClick_InBattle()
    {
        // Joins the member's current battle as an observer, using the room name, mode and team
        // stored on the member record.
        LobbyController.Instance.ConnectObserve(m_memberData.nick, m_memberData.battle_mode, m_memberData.battle_room_name, m_memberData.battle_team);
    }

    public void OnClick_InObserve()
    {
        // Makes the same call as OnClick_InBattle, so both buttons lead to the same observe
        // connection.
        LobbyController.Instance.ConnectObserve(m_memberData.nick, m_memberData.battle_mode, m_memberData.battle_room_name, m_memberData.battle_team);
    }

    public void OnClick_ManageInfo()
    {
        m_btnManageInfoGroup.SetActive(true);
    }

    public void OnClick_ManageInfoClose()
    {
        m_btnManageInfoGroup.SetActive(false);
    }

    /// <summary>
    /// Promoting a VICE_LEADER first asks for confirmation and sends the request only on OK. Any
    /// other role sends ClanChangeRole(uid, true) at once.
    /// </summary>
    public void OnClick_RoleUp()
    {
        if (m_memberData.role == (int)e_ClanRole.VICE_LEADER)
        {
            string text = Util.Format(TableUtil.GetString(1100004138), m_memberData.nick);
            UIPopUp_AskPanel_ClanPromote.ShowUIHelper(text, (__askRet) =>
            {
                if (__askRet == UIPopUp_AskPanel_ClanPromote.eResult.OK)
                {
                    Net.Instance.ClanChangeRole(m_memberData.user_uid, true);
                }
            });
            return;
        }
        else
        {
            Net.Instance.ClanChangeRole(m_memberData.user_uid, true);
        }
    }

    /// <summary>
    /// On a REGULAR member the demote button acts as a kick behind a confirmation, and SetData
    /// swaps the demote label for that case. Higher roles are lowered directly with
    /// ClanChangeRole(uid, false).
    /// </summary>
    public void OnClick_RoleDown()
    {
        if (m_memberData.role == (int)e_ClanRole.REGULAR)
        {
            string text = Util.Format(TableUtil.GetString(1100004139), m_memberData.nick);
            UIPopUp_AskPanel_ClanPromote.ShowUIHelper(text, (__askRet) =>
            {
                if (__askRet == UIPopUp_AskPanel_ClanPromote.eResult.OK)
                {
                    Net.Instance.ClanKick(m_memberData.user_uid, m_memberData.nick);
                }
            });
            return;
        }
        else
        {
            Net.Instance.ClanChangeRole(m_memberData.user_uid, false);
        }
    }

    public void OnClick_Root()
    {
        UIPopUp_UserInfoNew.ShowUIHelper(m_memberData.user_uid);
    }

    /// <summary>
    /// Null data returns right after InitOnce, keeping the previous member and widget state.
    /// </summary>
    public void SetData(int _clanUid, Net.ClanMemberData _data)
    {
        InitOnce();

        if (null == _data)
        {
            return;
        }
        m_memberData = _data;
        m_clanUid = _clanUid;

        bool isOnline = m_memberData.IsOnline();
        m_OnLine.SetActive(isOnline);
        m_OffLine.SetActive(!isOnline);
        var img = TableUtil.GetPlayerGradeImage(m_memberData.user_grade);
        if (img != null)
        {
            m_gradeIcon.sprite = img;
        }
        m_userGrade.text = m_memberData.user_grade.ToString();
        m_userID.text = m_memberData.nick;
        m_clanRole.text = TableUtil.GetClanRoleString((CLAN_ROLE)m_memberData.role);

        m_clanPoint.text = m_memberData.point.ToString();
        m_btnManageInfoGroup.SetActive(false);

        // On the viewer's own row, or when the viewer belongs to another clan, every action button
        // and the offline panel are hidden. The else branch therefore runs only when the viewer is
        // in this row's clan.
        if (SoulzData.mainData.t_user.user_uid == m_memberData.user_uid || SoulzData.mainData.t_user.clan_uid != m_clanUid)
        {
            m_btnOnline.SetActive(false);
            m_btnInBattle.SetActive(false);
            m_btnInObserve.SetActive(false);
            m_btnManageInfo.SetActive(false);
            transform.Find("ClanButtons/Offline").gameObject.SetActive(false);
        }
        else if (SoulzData.mainData.t_user.clan_uid == m_clanUid)
        {
            // 버튼 활성화 처리
            Net.FriendState state = SoulzData.GetClanMemberState(m_memberData);
            // The battle request button needs the member to be online and the viewer to have
            // cleared the first deck-select tutorial. The battle and observe buttons also need
            // IsOnline to be true.
            bool b_clearFirstDeckTutorial = TutorialManager.Instance.IsClearTutorial_FirstDeckSelect();
            m_btnOnline.SetActive(state == Net.FriendState.OnLine && b_clearFirstDeckTutorial);
            m_btnInBattle.SetActive(state == Net.FriendState.InBattle && m_memberData.IsOnline());
            m_btnInObserve.SetActive(state == Net.FriendState.InObserve && m_memberData.IsOnline());

            // 계급으로 클랜권한 관리.
            if (SoulzData.mainData.t_user.clan_role != (int)e_ClanRole.NONE
                && SoulzData.mainData.t_user.clan_role < m_memberData.role)
            {
                // Reached only when the viewer has a role and its value is smaller than the
                // member's, so smaller role values count as higher rank. For example, viewer 1
                // against member 3 shows the manage button, while equal roles hide it.
                m_btnManageInfo.SetActive(true);
                if (m_memberData.role == (int)e_ClanRole.REGULAR)
                {
                    m_demoteText.text = TableUtil.GetString(1100004110);
                }
                else
                {
                    m_demoteText.text = TableUtil.GetString(1100004109);
                }
            }
            else
            {
                m_btnManageInfo.SetActive(false);
            }

            // 오프라인 상태.
            transform.Find("ClanButtons/Offline").gameObject.SetActive(!isOnline);
            if (!isOnline)
            {
                transform.Find("ClanButtons/Offline/TimePast").gameObject.SetActive(true);
                // Elapsed time is server seconds minus last_login_at. The result is turned into a
                // display string and placed into the localized format as its first argument.
                string timePast = Util.ConvertSecondTimeToString(SoulzData.ServerTimeSeconds - m_memberData.last_login_at);
                var titleText = transform.FindChild<Text>("ClanButtons/Offline/TimePast/Title_text");
                titleText.text = string.Format(TableUtil.GetString(1000000068), timePast);
            }
        }
    }

    #region SetDataByCoroutine

    /// <summary>
    /// Every later write in SetData depends on these lookups. A missing child path leaves a field
    /// null, and the first use of that field then fails.
    /// </summary>
    public void InitOnce()
    {
        if (is_inited)
            return;

        m_Rank_num = transform.FindChild<Text>("Rank/Rank_num_size/Rank_num");
        m_Rank_num_sub = transform.FindChild<Text>("Rank/Rank_num_size");
        m_Cup_IconImage = transform.FindChild<Image>("Rank/Cup_IconImage");
        m_Shield_IconImage = transform.FindChild<Image>("Rank/Shield_IconImage");

        m_userGrade = transform.FindChild<Text>("UserGrade/Grade_num");
        m_gradeIcon = transform.FindChild<Image>("UserGrade/GradeIcon");
        m_userID = transform.FindChild<Text>("Text/UserID_text");
        m_clanRole = transform.FindChild<Text>("Text/PositionTitle_Text");
        m_clanPoint = transform.FindChild<Text>("ClanButtons/ClanPoint/ClanPoint/ClanPoint_num");

        // Forces the button container visible, and SetData then switches its individual children
        // on or off.
        transform.Find("ClanButtons").gameObject.SetActive(true);
        m_OnLine = transform.Find("OnLine").gameObject;
        m_OffLine = transform.Find("Offline").gameObject;

        m_demoteText = transform.FindChild<Text>("ClanButtons/ManageInfoGroup/Demote/Text");

        m_btnOnline = transform.Find("ClanButtons/Online").gameObject;
        m_btnInBattle = transform.Find("ClanButtons/InBattle").gameObject;
        m_btnInObserve = transform.Find("ClanButtons/InObserve").gameObject;
        m_btnManageInfo = transform.Find("ClanButtons/ManageInfo").gameObject;
        m_btnManageInfoGroup = transform.Find("ClanButtons/ManageInfoGroup").gameObject;
        // The management group starts hidden. OnClick_ManageInfo opens it and the Close button
        // hides it again.
        m_btnManageInfoGroup.SetActive(false);

        var btn = transform.FindChild<UISoulzButton>("ClanButtons/Online/BattleRequest/btn_Area");
        btn.onClick.AddListener(OnClick_BattleRequest);
        btn = transform.FindChild<UISoulzButton>("ClanButtons/InBattle/InBattle/btn_Area");
        btn.onClick.AddListener(OnClick_InBattle);
        btn = transform.FindChild<UISoulzButton>("ClanButtons/InObserve/InObserve/btn_Area");
        btn.onClick.AddListener(OnClick_InObserve);
        btn = transform.FindChild<UISoulzButton>("ClanButtons/ManageInfo/btn_Area");
        btn.onClick.AddListener(OnClick_ManageInfo);
        btn = transform.FindChild<UISoulzButton>("ClanButtons/ManageInfoGroup/Close/btn_Area");
        btn.onClick.AddListener(OnClick_ManageInfoClose);
        btn = transform.FindChild<UISoulzButton>("ClanButtons/ManageInfoGroup/Promote/btnArea");
        btn.onClick.AddListener(OnClick_RoleUp);
        btn = transform.FindChild<UISoulzButton>("ClanButtons/ManageInfoGroup/Demote/btnArea");
        btn.onClick.AddListener(OnClick_RoleDown);

        // Stored in a field so GetRootButtonArea can hand it to the owner of the row.
        m_rootButtonArea = transform.FindChild<UISoulzButton>("btnArea");
        m_rootButtonArea.onClick.AddListener(OnClick_Root);
        
        is_inited = true;
    }

    Net.ClanMemberData m_memberData;

    Text		m_Rank_num;
    Text		m_Rank_num_sub;
    Image		m_Cup_IconImage;
    Image		m_Shield_IconImage;
    Text		m_userGrade;
    Image		m_gradeIcon;
    Text		m_userID;
    Text		m_clanRole;
    Text		m_clanPoint;

    GameObject m_OnLine;
    GameObject m_OffLine;

    GameObject m_btnOnline;
    GameObject m_btnInBattle;
    GameObject m_btnInObserve;
    GameObject m_btnManageInfo;
    GameObject m_btnManageInfoGroup;
    Text       m_demoteText;
    UISoulzButton m_rootButtonArea;

    bool is_inited = false;
    #endregion
    
    /// <summary>
    /// Returns null until InitOnce has run.
    /// </summary>
    public UISoulzButton GetRootButtonArea()
    {
        return m_rootButtonArea;
    }
}

/// <summary>
/// 클랜 랭킹 리스트
/// </summary>
public class UICell_ClanRankList : MonoBehaviour
{
    /// <summary>
    /// Rank passed alongside the clan. It is updated only when the clan record reference changes.
    /// </summary>
    int                 m_rank;
    Net.ClanInfoData    m_clanData;

    UIRankMark          m_rankMark;

    Text				m_clanTitle;
    Image				m_clanFlagImage;
    Text				m_memberCount;
    Text				m_clanPoint;

    public void InitOnce()
    {
        if (is_inited)
            return;

        // The rank mark component is added at runtime to the "Rank" child. The is_inited guard
        // keeps a second one from being added.
        m_rankMark = transform.Find("Rank").gameObject.AddComponent<UIRankMark>();

        m_clanTitle = transform.FindChild<Text>("Text/ClanTitle_Text");
        m_clanFlagImage = transform.FindChild<Image>("ClanFlag/Image");
        m_clanFlagImage.sprite = null;

        m_memberCount = transform.FindChild<Text>("ClanInfo/Members/Member_num");
        m_clanPoint = transform.FindChild<Text>("ClanInfo/ClanPoint/ClanPoint_num");

        var btn = transform.FindChild<UISoulzButton>("btnArea");
        btn.onClick.AddListener(OnClick_Root);

        is_inited = true;
    }

    public void SetData(Net.ClanInfoData _data, int _rank)
    {
        InitOnce();

        // Only the clan reference is compared, so calling again with the same record and a new
        // rank leaves the old rank mark.
        if (m_clanData == _data)
            return;

        m_clanData = _data;
        m_rank = _rank;

        if (m_clanData == null)
            return;

        m_clanTitle.text = m_clanData.title;
        m_rankMark.SetData(m_rank);
        m_clanFlagImage.sprite = GameUtil.GetFlagImage(m_clanData.flag);
        m_clanPoint.text = m_clanData.point.ToString();

        int memberLimit = (int)TableUtil.GetClanFactorValue(eClanFactorType.MemberLimit);
        m_memberCount.text = string.Format("{0}/{1}", m_clanData.member, memberLimit);
    }

    void OnClick_Root()
    {
        UIPopUp_ClanInfo_other.ShowUIHelper(m_clanData);
    }

    bool is_inited = false;
}

/// <summary>
/// One card in a donation list. The cell never changes the count itself: plus, minus and keyboard
/// input raise events carrying the record, and the owner is expected to update the count and call
/// UpdateView.
/// </summary>
public class UICell_HeroCount : MonoBehaviour
{
    Net.UnionBuffDonation   m_data;
    /// <summary>
    /// Looked up from the player's cards by card_uid. Its piece_cnt is the upper bound for the
    /// donation count.
    /// </summary>
    Net.CardData m_card; //보유 카드
    public Action<Net.UnionBuffDonation>    m_PlusEvent;
    public Action<Net.UnionBuffDonation>    m_MinusEvent;
    public Action<Net.UnionBuffDonation, int> m_CountInputEvent;

    UISoulzButton       m_PlusButton;
    UISoulzButton       m_MinusButton;

    Text m_title;
    Image m_icon;
    Text m_maxCount;
    Text m_donationCount;

    public void InitOnce()
    {
        if (is_inited)
            return;

        m_title = transform.FindChild<Text>("Title_text");
        m_icon = transform.FindChild<Image>("icon");
        m_maxCount = transform.FindChild<Text>("AvailCount_num");
        m_donationCount = transform.FindChild<Text>("Count/Count_num");
        m_PlusButton = transform.FindChild<UISoulzButton>("Count/btn_Plus_Area");
        m_MinusButton = transform.FindChild<UISoulzButton>("Count/btn_Minus_Area");

        m_PlusButton.onClick.AddListener(OnClick_Plus);
        m_MinusButton.onClick.AddListener(OnClick_Minus);

        var btn = transform.FindChild<UISoulzButton>("CountInput/btn_Area");
        btn.onClick.AddListener(OnClick_CountInput);

        is_inited = true;
    }

    private void OnClick_CountInput()
    {
        // Opens a number pad preset to the current count. Update polls it every frame while the
        // field is non-null.
        keyboard = TouchScreenKeyboard.Open( m_data.count.ToString(), TouchScreenKeyboardType.NumberPad);
    }


    /// <summary>
    /// While the keyboard is open, each frame parses the text, clamps it to [0, piece_cnt], writes
    /// the clamped value back and shows it. For example, with 5 pieces, typing "12" becomes "5".
    /// When input is done or dismissed, the final count is sent once through m_CountInputEvent and
    /// the keyboard is dropped.
    /// </summary>
    private void Update()
    {
        if( null != keyboard )
        {
            int count = 0;
            // A non-numeric or empty entry fails TryParse, which leaves count at 0.
            int.TryParse( keyboard.text, out count );
            
            // Without a found card only the lower bound of 0 applies.
            if( m_card != null && m_card.piece_cnt < count )
                count = m_card.piece_cnt;

            if ( count < 0 )
                count = 0;

            keyboard.text = count.ToString();

            if( null != m_donationCount)
                m_donationCount.text = count.ToString();

            if( keyboard.done || !keyboard.active )
            {
                if(null != m_CountInputEvent)
                    m_CountInputEvent( m_data, count );
                keyboard = null;
            }
        }
    }


    void OnClick_Plus()
    {
        if (m_card == null)
        {
            return;
        }

        // Blocks going past the owned pieces, e.g. 3 pieces with count 3 raises no event.
        if (m_card.piece_cnt <= m_data.count)
        {
            return;
        }

        if ( null != m_PlusEvent)
        {
            m_PlusEvent(m_data);
        }
    }

    void OnClick_Minus()
    {
        // Blocks the count from dropping below zero.
        if (m_data.count <= 0)
        {
            return;
        }

        if( null != m_MinusEvent)
        {
            m_MinusEvent(m_data);
        }
    }

    /// <summary>
    /// 동맹 기부
    /// </summary>
    public void SetData(Net.UnionBuffDonation _data)
    {
        // The card is resolved here, before UpdateView, which dereferences it without a check, so
        // the uid must match an owned card.
        m_data = _data;
        m_card = SoulzData.FindCard(m_data.card_uid);

        UpdateView();
    }

    public void UpdateView()
    {
        if (null == m_data)
            return;

        InitOnce();

        // Card table data is keyed by the owned card's tid and supplies the localized name and the
        // quick-hero icon.
        TBL.DataTable.Card cardData = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(m_card.tid);

        m_title.text = TableLocalize.Text_Name(cardData);
        m_icon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.CardHeroQuick, cardData.Illustration_icon);
        // Shows owned pieces, e.g. 7 pieces give "X7".
        m_maxCount.text = "X"+m_card.piece_cnt;
        m_donationCount.text = m_data.count.ToString();

        // The button states mirror the same limits that OnClick_Plus and OnClick_Minus check.
        m_PlusButton.SetLayoutActive(m_data.count < m_card.piece_cnt);
        m_MinusButton.SetLayoutActive(m_data.count > 0);
    }

    /// <summary>
    /// Non-null only while a number pad opened by OnClick_CountInput is still being polled.
    /// </summary>
    TouchScreenKeyboard     keyboard;

    bool is_inited = false;
}

/// <summary>
/// 클랜 정보보기 창.
/// </summary>
public class UIClanInfo_Detail : MonoBehaviour
{
    Text    m_clanName;
    Text    m_leaderName;
    Text    m_clanDesc;
    Text    m_memberCount;
    Text    m_clanPoint;
    Text    m_clanWins;
    Text    m_clanWinRate;
    Text    m_reqPoint;
    Text    m_reqPoint2;
    Image   m_clanFlagImage;

    GameObject m_membersBtnObject;
    GameObject m_editBtnObject;
    GameObject m_leaveBtnObject;
    GameObject m_cancelBtnObject;

    bool is_inited = false;

    /// <summary>
    /// Maps each join type to its indicator object. SetInfo shows only the one matching the clan.
    /// </summary>
    System.Collections.Generic.Dictionary<CLAN_JOIN_TYPE, GameObject> m_joinBtns
        = new System.Collections.Generic.Dictionary<CLAN_JOIN_TYPE, GameObject>();

    public UIClanInfo_Detail()
    {
    }

    public void InitOnce()
    {
        if (is_inited)
            return;

        m_clanName  = transform.FindChild<Text>("UIClanInfoDetail/ClanTitle/ClanTitle_text");
        m_leaderName    = transform.FindChild<Text>("UIClanInfoDetail/ClanTitle/Founder_text");
        m_clanDesc  = transform.FindChild<Text>("UIClanInfoDetail/Description/Complete_text");
        m_clanFlagImage = transform.FindChild<Image>("ClanFlag/FlagImage");

        m_joinBtns.Add(CLAN_JOIN_TYPE.OPEN, transform.Find("UIClanInfoDetail/Type/TypeSetting/OpenButton").gameObject);
        m_joinBtns.Add(CLAN_JOIN_TYPE.INVITED_ONLY, transform.Find("UIClanInfoDetail/Type/TypeSetting/InviteOnlyButton").gameObject);

        // The requirement labels are looked up only when the child exists, so the fields stay null
        // otherwise and SetInfo skips them.
        if(null != transform.Find("UIClanInfoDetail/Requirement/RequireSetting/0Button/Point_num"))
            m_reqPoint = transform.FindChild<Text>("UIClanInfoDetail/Requirement/RequireSetting/0Button/Point_num");
        if (null != transform.Find("UIClanInfoDetail/Requirement/SubTitle_text/Text"))
            m_reqPoint2 = transform.FindChild<Text>("UIClanInfoDetail/Requirement/SubTitle_text/Text");

        m_memberCount = transform.FindChild<Text>("ClanFlag/MemberCount_num");
        m_clanPoint = transform.FindChild<Text>("ClanPoints/Point/ClanPoint_num");
        m_clanWins = transform.FindChild<Text>("ClanPoints/Wins/Wins_num");
        m_clanWinRate = transform.FindChild<Text>("ClanPoints/Rate/Rate_num");

        is_inited = true;
    }

    /// <summary>
    /// No reference check: every call rewrites all fields, and _clanInfo must be non-null.
    /// </summary>
    public void SetInfo(Net.ClanInfoData _clanInfo)
    {
        InitOnce();

        transform.Find("UIClanInfoDetail/Type/TypeSetting").gameObject.SetActive(true);

        m_clanName.text = _clanInfo.title;
        m_leaderName.text = string.Format(TableUtil.GetString(1100004036), _clanInfo.leader_nick);
        if (null != m_reqPoint)
        {
            m_reqPoint.text = _clanInfo.req_point.ToString();
        }

        if (null != m_reqPoint2)
        {
            m_reqPoint2.text = _clanInfo.req_point + "P";
        }

        m_clanDesc.text = _clanInfo.description;
        m_clanFlagImage.sprite = GameUtil.GetFlagImage(_clanInfo.flag);

        foreach( var item in m_joinBtns)
        {
            // join_type is an int compared with each key cast to int. A value matching no key
            // hides both indicators.
            item.Value.SetActive((int)item.Key == _clanInfo.join_type);
        }

        int memberLimit = (int)TableUtil.GetClanFactorValue(eClanFactorType.MemberLimit);
        m_memberCount.text = string.Format("{0}/{1}", _clanInfo.member, memberLimit);

        m_clanPoint.text = _clanInfo.point.ToString();
        m_clanWins.text = _clanInfo.battle_win.ToString();

        // A clan with no battles shows "0%".
        float winRate = 0;
        if (_clanInfo.battle_cnt > 0)
        {
            // For example, 7 wins of 9 battles give 77.77…, shown as "77.8%". 50 shows as "50%"
            // because "0.#" drops a zero decimal.
            winRate = (((float)_clanInfo.battle_win / (float)_clanInfo.battle_cnt) * 100);
        }

        // Caps the rate at 100 in case battle_win exceeds battle_cnt.
        if (winRate > 100)
        {
            winRate = 100;
        }
        m_clanWinRate.text = winRate.ToString("0.#") + "%";
    }
}

/// <summary>
/// 클랜 메세지 템플릿
/// </summary>
public class UIClanMessage_Base : MonoBehaviour
{


    /// <summary>
    /// Empty hook for subclasses to find their widgets. SetData calls it before storing the data
    /// and calling SetUI.
    /// </summary>
    public virtual void InitOnce()
    { 
    }

    public void SetData(Net.ClanBoardData _data)
    {
        InitOnce();

        m_boardData = _data;

        SetUI();
    }

    /// <summary>
    /// Subclasses override this to draw m_boardData. It runs on every SetData call, after the data
    /// is stored.
    /// </summary>
    public virtual void SetUI()
    {

    }

    /// <summary>
    /// Protected so subclass SetUI overrides can read the board record.
    /// </summary>
    protected Net.ClanBoardData        m_boardData;
}
