/*
 * Runs the ranking panel: the player's own rank summary, tabs that switch between the total and
 * grade rankings, and the season countdown. InitOnce binds the child objects and button listeners
 * and must run before anything else, which ShowUI ensures. ShowUI hides the own-rank block and the
 * timer, then ManagedRefresh requests the player's rank from the server and reapplies the selected
 * tab. The reply lands in UpdateMyRank, which fills the block and starts the countdown. The
 * grade-info and season-info popups are loaded on first use through LoadPart, and OnLoadedPart
 * binds them.
 */
using System.Globalization;
using TBL.MatchingTable;
using TBL.RewardTable;
using UnityEngine;
using UnityEngine.UI;
using Edelweiss.Coroutine;
using TBL.DataTable;

public class UIRankPannel_renew : UIPanelBase
{
    //====================================
    public enum eRankMenu
    {
        Total,
        Grade,
    }

    //====================================
    eRankMenu m_selectMenu;

    UIRankPannel_BattleGradeInfo m_BattleGradeInfo;
    GameObject m_RankSeasonInfo;

    // 내 정보
    GameObject m_myRank;
    UIBattleGrade m_myBattleGrade;
    UIRankMark m_myTotalRank;
    UIRankMark m_myGradeRank;
    Text m_myMMR;
    Text m_mySeasonWin;
    Text m_mySeasonWinRate;
    Text m_mySeasonWinStreak;

    // 탭
    UISoulzButton m_totalTab;
    UISoulzButton m_gradeTab;

    // 랭킹 리스트
    UIRankTotral m_totalRank;
    UIRankGrade m_gradeRank;

    // 시즌 타임
    Text m_seasonTime;
    /// <summary>
    /// Counts down to the season end and reports back through OnTimer_Changed on each tick and
    /// OnTimer_Complete at the end.
    /// </summary>
    RemainTimeListener m_TimeListener;
    bool m_inited;

    //====================================
    public override void InitOnce()
    {
        if (m_inited)
            return;

        // 시간 타이머
        m_TimeListener = this.gameObject.AddComponent<RemainTimeListener>();

        // 내 정보
        m_myRank = this.transform.Find("MyInfo").gameObject;
        // These components are added rather than looked up, so setup must happen only once per
        // object; m_inited guards against repeat calls.
        m_myBattleGrade = this.transform.Find("MyInfo/Ranks/MyGrade/UIPart_BattleGrade").gameObject.AddComponent<UIBattleGrade>();
        m_myTotalRank = this.transform.Find("MyInfo/Ranks/TotalRank/Rank").gameObject.AddComponent<UIRankMark>();
        m_myGradeRank = this.transform.Find("MyInfo/Ranks/GradeRank/Rank").gameObject.AddComponent<UIRankMark>();
        m_myMMR = SoulzUnityExtention.FindChild<Text>(this.transform, "MyInfo/Ranks/MyGrade/MMR_num");
        m_mySeasonWin = SoulzUnityExtention.FindChild<Text>(this.transform, "MyInfo/Ranks/SeasonWin/Count_num");
        m_mySeasonWinRate = SoulzUnityExtention.FindChild<Text>(this.transform, "MyInfo/Ranks/SeasonWinRate/Count_num");
        m_mySeasonWinStreak = SoulzUnityExtention.FindChild<Text>(this.transform, "MyInfo/Ranks/SeasonWinStreak/Count_num");

        // 탭
        m_totalTab = SoulzUnityExtention.FindChild<UISoulzButton>(this.transform, "RankTap/Total/btn_Area");
        m_gradeTab = SoulzUnityExtention.FindChild<UISoulzButton>(this.transform, "RankTap/Grade/btn_Area");

        // Both tabs route to OnTabRank, which stores the choice and redraws through UpdateMenu.
        m_totalTab.onClick.AddListener(() => OnTabRank(eRankMenu.Total));
        m_gradeTab.onClick.AddListener(() => OnTabRank(eRankMenu.Grade));

        // 랭킹 리스트
        m_totalRank = this.transform.Find("TotalRank").gameObject.AddComponent<UIRankTotral>();
        m_gradeRank = this.transform.Find("GradeRank").gameObject.AddComponent<UIRankGrade>();

        // 시즌정보
        m_seasonTime = SoulzUnityExtention.FindChild<Text>(this.transform, "RankTap/SeasonInfo/Text");

        // 등급 확인
        SoulzUnityExtention.FindChild<UISoulzButton>(this.transform, "MyInfo/Ranks/GradeInfo/btn_Area").onClick.AddListener(OnClick_GradeInfo);

        // 시즌 정보
        SoulzUnityExtention.FindChild<UISoulzButton>(this.transform, "RankTap/SeasonInfo/btn_Area").onClick.AddListener(OnClick_SeasonInfo);

        // 타이틀
        CreateTitleTop().InitOnce(HideUISelf, HideUISelf, PopUp_SoulCashPanel, PopUp_HelpPanel);

        m_inited = true;
    }

    //====================================
    void OnClick_SeasonInfo()
    {
        // Season reset info comes from the first RankReset row only.
        RankReset _reset = TBL.Container<RankResetManager, RankReset, int>.list[0];
        int _gradeID = TBL.Container<BattleGradeManager, BattleGrade, int>.GetData(_reset.ResetTo).TextString;

        string _gradeName = TableUtil.GetString(_gradeID);
        string _resetName = TBL.Container<TBL.StringTable.SkillAndItemManager, TBL.StringTable.SkillAndItem, int>.GetData(_reset.ResetCurrency).Name;
        // The rate is stored as a fraction, so 0.5 is shown as 50%.
        string _resetValue = (_reset.CurrencyRate * 100).ToString("F0", CultureInfo.InvariantCulture) + "%";

        string _info = string.Format(TableUtil.GetString(1000013454), _gradeName, _resetName, _resetValue, _reset.RewardLimit);

        // The lines after this expect OnLoadedPart to have set m_RankSeasonInfo by the time
        // LoadPart returns.
        if (m_RankSeasonInfo == null)
            LoadPart("RankSeasonInfo");

        m_RankSeasonInfo.SetActive(true);
        SoulzUnityExtention.FindChild<Text>(m_RankSeasonInfo.transform, "Detail01_text").text = _info;
    }
    
    //====================================
    void OnClick_GradeInfo()
    {
        // The popup is loaded on the first click, and later clicks just reactivate it.
        if (null == m_BattleGradeInfo)
            LoadPart("BattleGradeInfo");
        m_BattleGradeInfo.gameObject.SetActive(true);
    }

    //====================================
    public override void OnLoadedPart(string str)
    {
        base.OnLoadedPart(str);
        if (str == "BattleGradeInfo")
        {
            // The grade-info component is added and initialized once, when its part first loads.
            m_BattleGradeInfo = this.transform.Find("BattleGradeInfo").gameObject.AddComponent<UIRankPannel_BattleGradeInfo>();
            m_BattleGradeInfo.InitOnce();
        }
        else if(str == "RankSeasonInfo")
        {
            m_RankSeasonInfo = this.transform.Find("RankSeasonInfo").gameObject;
            // The close button only deactivates the popup, so the same object is reused on later
            // clicks.
            SoulzUnityExtention.FindChild<UISoulzButton>(this.transform, "RankSeasonInfo/Close_button/btn_Area").onClick.AddListener(() => m_RankSeasonInfo.SetActive(false));
        }
    }

    //====================================
    void OnTabRank(eRankMenu _menu)
    {
        // m_selectMenu starts at Total, the first enum member, so the total ranking shows until a
        // tab is clicked.
        m_selectMenu = _menu;

        UpdateMenu();
    }

    //====================================
    void UpdateMenu()
    {
        // 탭
        m_totalTab.SetLayoutActive(m_selectMenu != eRankMenu.Total);
        // Each tab's layout is turned off when it is the selected one and on otherwise.
        m_gradeTab.SetLayoutActive(m_selectMenu != eRankMenu.Grade);

        // 랭킹 리스트
        if (m_selectMenu == eRankMenu.Total)
        {
            m_totalRank.ShowUI();
            m_gradeRank.HideUI();
        }
        else if (m_selectMenu == eRankMenu.Grade)
        {
            m_totalRank.HideUI();
            m_gradeRank.ShowUI();
        }
    }

    //====================================
    public static void ShowUIHelper()
    {
        LobbyController.Instance.HideLobbyDefaultPanel();
        UIManager.Instance.ShowUI_N<UIRankPannel_renew>();
    }

    //====================================
    public override void ShowUI(params object[] _params)
    {
        InitOnce();

        base.ShowUI();

        m_TitleTopPanel.SetData(eTitleMenuID.Rank);

        // The own-rank block and the timer stay off until UpdateMyRank receives the server reply.
        m_myRank.SetActive(false);
        m_TimeListener.enabled = false;

        ManagedRefresh();
    }

    //====================================
    public override void ManagedRefresh()
    {
        base.ManagedRefresh();

        // The reply is handled in UpdateMyRank, while the tab view is refreshed right away without
        // waiting for it.
        Net.Instance.GetMyRank(UpdateMyRank);

        UpdateMenu();
    }

    //====================================
    public override void ShowUI_PostProcess()
    {
        TutorialManager.Instance.CheckTutorialExcute(eTutorialActivateLocation.LobbyRankPannel);
    }

    //====================================
    public override void HideUI()
    {
        base.HideUI();
        SoulzMain.Instance.EnableWorldCamera();
        LobbyController.Instance.OnHideUI(this);
    }

    //====================================
    public override void OnEscapeKeyPress()
    {
        HideUISelf();
    }

    //====================================
    public void UpdateMyRank(Net.GetRankAck _myRank)
    {
        // 등급별 랭킹 타입별 분류
        m_myBattleGrade.SetBattleGrade(SoulzData.mainData.t_user.ladder_grade);
        // Total and grade rank come from the reply, while grade, MMR and win streak come from the
        // locally cached user data.
        m_myTotalRank.SetData(_myRank.total_rank);
        m_myGradeRank.SetData(_myRank.ladder_rank);

        //내 정보
        m_myMMR.text = SoulzData.mainData.t_user.mmr.ToString();
        m_mySeasonWin.text = _myRank.season_battle_win_count.ToString();
        float _winRate = 0.0f;
        // With no wins the rate stays 0 and no division happens; 7 wins in 20 battles gives
        // 35.00%.
        if (_myRank.season_battle_win_count > 0)
            _winRate = (float)_myRank.season_battle_win_count / (float)_myRank.season_battle_count * 100.0f;
        m_mySeasonWinRate.text = _winRate.ToString("F2", CultureInfo.InvariantCulture) + "%";
        m_mySeasonWinStreak.text = SoulzData.mainData.t_user.winning_streak.ToString();

        // 시즌 시간 체크
        int _remainSeconds = (int)_myRank.season_end_time - SoulzData.ServerTimeSeconds;
        if (_remainSeconds > 0)
        {
            // While the season is still running the countdown starts, and it calls ManagedRefresh
            // when it completes.
            m_TimeListener.Init(OnTimer_Changed, OnTimer_Complete, (int)_myRank.season_end_time);
        }
        else
        {
            // An ended season shows zero and asks the server again in 10 seconds. Invoke finds
            // ManagedRefresh by name, so renaming that method breaks this retry.
            OnTimer_Changed(0);
            Invoke("ManagedRefresh", 10);
        }

        m_myRank.SetActive(true);
    }

    //====================================
    void OnTimer_Changed(double remain_total_seconds)
    {
        string _remain = Util.ConvertSecondTimeToString(remain_total_seconds);

        m_seasonTime.text = string.Format(TableUtil.GetString(1000013438), _remain);
    }

    //====================================
    void OnTimer_Complete()
    {
        // When the season timer ends, the whole panel refreshes, fetching the rank and season end
        // time again.
        ManagedRefresh();
    }
}
