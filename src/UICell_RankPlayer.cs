/*
 * Displays one ranked player row: rank badge, nickname, player grade level and icon, and score.
 * Depending on the list, it also shows a battle-grade badge or hides the up/down movement arrows.
 * InitOnce resolves the child elements and blanks a few of them, SetData fills the row and skips
 * the work when the same RankData instance is passed again, and SetUpDown sets the movement
 * indicator in a separate call. A click hands the cell itself to m_OnClick_Event, and the handler
 * reads the bound data through GetRankData.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UICell_RankPlayer : MonoBehaviour
{

    bool is_inited;
    Net.RankData m_rankData;

    Net.RankName m_rankName;

    public Action<UICell_RankPlayer> m_OnClick_Event;

    GameObject m_mineMark;

    UIRankMark m_rankMark;

    Text m_userID;
    Text m_pointNum;
    Text m_pointNum_CatText;

    Text m_grade;

    Image m_gradeImage;

    GameObject m_under20;

    UIBattleGrade m_BattleGrade;

    GameObject m_up;
    Text m_upText;

    GameObject m_down;
    Text m_downText;

    public void InitOnce()
    {
        if (is_inited) return;

        // not me
        m_mineMark = this.transform.Find("Offline").gameObject;

        // 랭크
        m_rankMark = this.transform.Find("Rank").gameObject.AddComponent<UIRankMark>();

        // 닉네임
        m_userID = this.transform.FindChild<Text>("Text/UserID_text");

        // 클랜
        var clan_Text = this.transform.FindChild<Text>("Text/ClanTitle_Text");
        // The clan label is blanked once here and is not set anywhere else in this class.
        clan_Text.text = string.Empty;

        // 포인트
        m_pointNum = this.transform.FindChild<Text>("Text/Point_num");
        m_pointNum_CatText = this.transform.FindChild<Text>("Text/Point_num/Category_text");
        m_pointNum_CatText.text = string.Empty;

        // 20이하
        m_under20 = this.transform.Find("Text/Under20_text").gameObject;

        //   유저 계급
        m_grade = this.transform.FindChild<Text>("UserGrade/Grade_num");
        m_gradeImage = this.transform.FindChild<Image>("UserGrade/GradeIcon");

        var m_rootBtn = this.transform.FindChild<UISoulzButton>("btnRankGrid");
        m_rootBtn.onClick.AddListener(OnClick_Root);

        // 배틀 계급
        m_BattleGrade = this.transform.Find("UIPart_BattleGrade").gameObject.AddComponent<UIBattleGrade>();

        m_up = this.transform.Find("UpDown/Up").gameObject;
        m_upText = this.transform.FindChild<Text>("UpDown/Up/Count_num");

        m_down = this.transform.Find("UpDown/Down").gameObject;
        m_downText = this.transform.FindChild<Text>("UpDown/Down/Count_num");

        is_inited = true;
    }



    public void SetData(Net.RankData _data, bool _isTotal)
    {
        InitOnce();

        // This is a reference comparison: passing the same RankData object again returns early, so
        // changed fields on that object are not redrawn until a different object is passed.
        if (m_rankData == _data) return;
        m_rankData = _data;

        // Null is stored before this return, so the next non-null object always passes the
        // equality check, while the visible fields keep the previous player's values meanwhile.
        if (m_rankData == null) return;

        /* - 내 랭킹정보인지 체크해서 조준 마크 띄우기. */
        if (SoulzData.mainData.t_user.user_uid == m_rankData.user_uid)
        {
            // The Offline object serves as the not-me mark: it is hidden on the local user's own
            // row and shown on every other row.
            m_mineMark.SetActive(false);
        }
        else
        {
            m_mineMark.SetActive(true);
        }

        // 랭킹 숫자
        m_rankMark.SetData(m_rankData.rank);

        // 닉네임
        m_userID.text = m_rankData.nick_name;

        // 플레이어 계급 Lv
        m_grade.text = m_rankData.user_grade.ToString();

        /* - Lv 이미지 - */
        m_gradeImage.sprite = TableUtil.GetPlayerGradeImage(m_rankData.user_grade);

        // 20이하
        m_under20.SetActive(false);

        // 포인트
        m_pointNum.gameObject.SetActive(true);
        m_pointNum.text = m_rankData.score.ToString();
        m_pointNum_CatText.text = TableUtil.GetString(1000013430);

        // In the total list the battle-grade badge is shown and the arrows are left as they were;
        // otherwise the badge and both arrows are hidden, and only SetUpDown turns the arrows back
        // on.
        if (_isTotal)
        {
            // 전체 리스트
            m_BattleGrade.gameObject.SetActive(true);
            m_BattleGrade.SetBattleGrade(m_rankData.ladder_grade);
        }
        else
        {
            m_BattleGrade.gameObject.SetActive(false);
            m_up.SetActive(false);
            m_down.SetActive(false);
        }
    }

    /// <summary>
    /// A positive value shows the up arrow, a negative value shows the down arrow, and zero hides
    /// both; e.g. -3 shows the down arrow with "-3", because the sign stays in the text.
    /// </summary>
    public void SetUpDown(int _point)
    {
        if (_point > 0)
        {
            m_up.SetActive(true);
            m_down.SetActive(false);

            m_upText.text = _point.ToString();
        }
        else if (_point < 0)
        {
            m_up.SetActive(false);
            m_down.SetActive(true);

            m_downText.text = _point.ToString();
        }
        else
        {
            m_up.SetActive(false);
            m_down.SetActive(false);
        }
    }

    public Net.RankData GetRankData()
    {
        return m_rankData;
    }

    void OnClick_Root()
    {
        if (m_OnClick_Event != null)
        {
            // Passes the cell rather than its data, so the handler reads the data bound at click
            // time.
            m_OnClick_Event(this);
        }
    }
}
