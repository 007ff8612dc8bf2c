/*
 * Lets the clan edit its join type, required point, flag and description, and shows its name,
 * leader and battle score. InitOnce wires the widgets once. ShowUI puts a ShallowCopy of
 * SoulzData.myClanData into m_clanEditData and pushes its values into the widgets, selecting the
 * matching join-type and requirement buttons. The click and input handlers write straight into
 * m_clanEditData. OK sends it through Net.ClanEdit after censoring the description, while Cancel
 * only switches the clan panel back to its ClanInfo tab.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIClan_ClanManagement : UIClanPageBase
{
    /// <summary>
    /// Working copy that every handler edits; it is null until ShowUI runs.
    /// </summary>
    Net.ClanInfoData    m_clanEditData       = null;

    Text                m_clanName;
    InputField          m_input_ClanDesc;
    Text                m_reqPoint;
    Image               m_clanFlagImage;
    Text                m_leaderName;

    Text                m_clanPoint;
    Text                m_clanWins;
    Text                m_clanWinRate;

    bool                is_inited = false;

    Dictionary<CLAN_JOIN_TYPE, UISoulzButton> m_joinBtns = new Dictionary<CLAN_JOIN_TYPE, UISoulzButton>();
    /// <summary>
    /// Requirement buttons in order, index 0 for Button_1 through index 4 for Button_5.
    /// </summary>
    List<UISoulzButton> m_reqPointBtns = new List<UISoulzButton>();

    public UIClan_ClanManagement() { }

    public override void InitOnce()
    {
        if (is_inited == true)
            return;

        m_clanName = transform.FindChild<Text>("UIClanInfoDetail/ClanTitle/ClanTitle_text");
        m_input_ClanDesc = transform.FindChild<InputField>("UIClanInfoDetail/Description/InputField");
        m_input_ClanDesc.onValueChanged.AddListener(OnInputDesc);
        m_leaderName = transform.FindChild<Text>("UIClanInfoDetail/ClanTitle/Founder_text");

        m_clanFlagImage = transform.FindChild<Image>("ClanFlagSetting/FlagImage");
        UISoulzButton flagBtn = transform.FindChild<UISoulzButton>("ClanFlagSetting/btn_Area");
        flagBtn.onClick.AddListener ( OnClick_FlagSetting);

        m_joinBtns.Add ( CLAN_JOIN_TYPE.OPEN, transform.FindChild<UISoulzButton>("UIClanInfoDetail/Type/TypeSetting/OpenButton/btnArea") );
        m_joinBtns[CLAN_JOIN_TYPE.OPEN].onClick.AddListener(() =>
        { OnClick_TabJoinTypeBtn(CLAN_JOIN_TYPE.OPEN); });

        m_joinBtns.Add(CLAN_JOIN_TYPE.INVITED_ONLY, transform.FindChild<UISoulzButton>("UIClanInfoDetail/Type/TypeSetting/InviteOnlyButton/btnArea"));
        m_joinBtns[CLAN_JOIN_TYPE.INVITED_ONLY].onClick.AddListener( () =>
        { OnClick_TabJoinTypeBtn(CLAN_JOIN_TYPE.INVITED_ONLY); });
        
        m_reqPoint = transform.FindChild<Text>("UIClanInfoDetail/Requirement/SubTitle_text/Text");
        m_reqPointBtns.Clear();
        // Table rows 1 to 5 each back one requirement button; the button's label and the value it
        // sets both come from that row's RequiredMaxPoint.
        for (int i = 1; i <= 5; ++i)
        {
            // Read before the Add below, so Button_i gets index i-1. This value and tbl are
            // declared inside the loop, so each listener captures its own pair; e.g. Button_3
            // sends its row's point with index 2.
            int indexLocal = m_reqPointBtns.Count;
            var tbl = TBL.Container<TBL.ClanTable.ClanFactorManager, TBL.ClanTable.ClanFactor, int>.GetData(i);

            string btnTextPath = string.Format("UIClanInfoDetail/Requirement/RequireSetting/Button_{0}/", i);
            var btnText = transform.FindChild<Text>(btnTextPath + "Point_num");
            btnText.text = tbl.RequiredMaxPoint.ToString();

            UISoulzButton btn = transform.FindChild<UISoulzButton>(btnTextPath + "btnArea");

            btn.onClick.AddListener ( () => { OnClick_TabReqPointBtn ( (int)tbl.RequiredMaxPoint, indexLocal ); });

            m_reqPointBtns.Add(btn);
        }

        m_clanPoint = transform.FindChild<Text>("ClanPoints/Point/ClanPoint_num");
        m_clanWins = transform.FindChild<Text>("ClanPoints/Wins/Wins_num");
        m_clanWinRate = transform.FindChild<Text>("ClanPoints/Rate/Rate_num");

        UISoulzButton okBtn = transform.FindChild<UISoulzButton>("Buttons/OK_button/btnArea");
        okBtn.onClick.AddListener(OnClick_Ok);
      
        UISoulzButton cancelBtn = transform.FindChild<UISoulzButton>("Buttons/Cancel_button/btnArea");
        cancelBtn.onClick.AddListener(OnClick_Cancel);

        is_inited = true;
    }


    void OnInputDesc(string _inputString)
    {
        // Input is ignored until ShowUI has made the edit copy.
        if (m_clanEditData == null)
            return;

        string inputString = GameUtil.ChangeInputString(_inputString);

        // Longer text is cut to the NoteLetterMax factor; e.g. a limit of 100 keeps the first 100
        // characters of a 130-character entry. Both branches write the result back to the field
        // and to the edit copy.
        int maxLength = (int)TableUtil.GetClanFactorValue(eClanFactorType.NoteLetterMax);
        if (inputString.Length > maxLength)
        {
            m_clanEditData.description = inputString.Substring(0, maxLength);
            m_input_ClanDesc.text = m_clanEditData.description;
        }
        else
        {
            m_clanEditData.description = inputString;
            m_input_ClanDesc.text = inputString;
        }
    }

    public void OnClick_Cancel()
    {
        var ui = UIManager.Instance.GetUI_N<UIClanPanel>();
        ui.SetTab(UIClanPanel.eTabPageMain.ClanInfo);
    }

    public void OnClick_Ok()
    {
        // Censoring happens only here, so the description stays uncensored while it is being
        // edited; the result callback passed to ClanEdit is null.
        m_clanEditData.description = GameUtil.CensorBadWordsSend(m_clanEditData.description);

        Net.Instance.ClanEdit(m_clanEditData, null);

    }

    private void OnClick_FlagSetting()
    {
        // The popup starts from the current flag and reports the choice through SetFlag.
        UIPopup_ClanFlagSelection.ShowUIHelper(m_clanEditData.flag, SetFlag );

    }

    private void OnClick_TabJoinTypeBtn(CLAN_JOIN_TYPE _joinType)
    {
        m_clanEditData.join_type = (int)_joinType;

        foreach(var kv in m_joinBtns)
        {
            // The selected join type's button gets false and the others get true.
            kv.Value.SetLayoutActive(kv.Key != _joinType);
        }
    }

    private void OnClick_TabReqPointBtn(int _point, int _index)
    {
        // 기존 선택된 버튼 비 활성화
        for (int i = 0; i < m_reqPointBtns.Count; ++i)
        {
            UISoulzButton btn = m_reqPointBtns[i];
            // The button at the chosen index gets false and every other button gets true.
            btn.SetLayoutActive(_index != i);
        }

        m_clanEditData.req_point = _point;
        m_reqPoint.text = m_clanEditData.req_point.ToString();
    }

    public void SetFlag(int _flagID)
    {
        var sprite = GameUtil.GetFlagImage ( _flagID );
        // An id with no sprite leaves both the edit copy and the image unchanged.
        if (sprite != null)
        {
            m_clanEditData.flag = _flagID;
            m_clanFlagImage.sprite = sprite;
        }
    }

    public override void ShowUI()
    {
        base.ShowUI();

        // 가입타입
        m_clanEditData = SoulzData.myClanData.ShallowCopy();
        // Running the stored join type through the click handler both selects its button and
        // writes the same value back.
        OnClick_TabJoinTypeBtn((CLAN_JOIN_TYPE)m_clanEditData.join_type);
        // 가입 요구 점수
        int typeIndex = 0;
        // Looks for the row whose RequiredMaxPoint equals the stored point. typeIndex ends at i-1
        // for the first match, or at 4 (Button_5) when no row matches, because the loop runs out
        // at i = 5.
        for (int i = 1; i <= 5; ++i)
        {
            typeIndex = (i - 1);
            var tbl = TBL.Container<TBL.ClanTable.ClanFactorManager, TBL.ClanTable.ClanFactor, int>.GetData(i);
            if (tbl.RequiredMaxPoint == m_clanEditData.req_point)
            {
                break;
            }
        }

        // The stored point itself is kept, not the row's value, so a point that matches no row is
        // still shown as it is.
        OnClick_TabReqPointBtn(m_clanEditData.req_point, typeIndex);

        // If the stored flag has no sprite, the image keeps what it showed before.
        SetFlag(m_clanEditData.flag);

        // 클랜 명
        m_clanName.text = m_clanEditData.title;
        // 클랜 리더
        m_leaderName.text = string.Format(TableUtil.GetString(1100004036), m_clanEditData.leader_nick);
        // 가입 점수
        m_reqPoint.text = m_clanEditData.req_point.ToString();

        // 클랜 소개글
        m_input_ClanDesc.text = m_clanEditData.description;

        // 클랜 스코어
        m_clanPoint.text = m_clanEditData.point.ToString();
        m_clanWins.text = m_clanEditData.battle_win.ToString();

        float rate = 0;
        // Zero battles leave the rate at 0 instead of dividing by zero; e.g. 7 wins out of 9 gives
        // 77.7…, shown as 77.8% by the 0.# format, while 50 shows as 50%.
        if (m_clanEditData.battle_cnt > 0)
            rate = ((float)m_clanEditData.battle_win / (float)m_clanEditData.battle_cnt * 100);

        // The rate is capped at 100 in case wins exceed battles.
        if (rate > 100) rate = 100;
        m_clanWinRate.text = rate.ToString("0.#") + "%";
    }

    public override void HideUI()
    {
        base.HideUI();
    }
}
