/*
 * Popup that replays skill challenges and lets the player browse them. InitOnce adds the skill
 * info view, wires the navigation buttons and loads the SkillList part; OnLoadedPart then attaches
 * the list controller and hands it SetChallengeData as its selection callback. Choosing a
 * challenge hides the list, fills the skill info, starts the replay and updates Next and Previous.
 * The List button, the back button and Escape move between the list and the current replay.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopUp_SkillInfo_Simul : UIPopupBase
{
    private UIPopUp_SkillInfo_Simul_SkillList   m_SkillList;
    private UISoulzButton   m_Next_button;
    private UISoulzButton   m_Previous_button;

    TBL.ChallengeTable.Challenge m_tblChall;
    UISkillInfo_Simul m_skillInfo;
    bool m_Inited;

    #region EVENT_HANDLER
    public override void InitOnce()
    {
        if (m_Inited) return;
        
        m_skillInfo = gameObject.AddComponent<UISkillInfo_Simul>();
        m_skillInfo.InitOnce();
        transform.FindChild<UISoulzButton>("Navi/List_button/btn_Area").onClick.AddListener(OnClick_SkillList);
        transform.FindChild<UISoulzButton>("Navi/Replay_button/btn_Area").onClick.AddListener(OnClick_Replay);
        m_Next_button = transform.FindChild<UISoulzButton>("Navi/Next_button/btn_Area");
        m_Next_button.onClick.AddListener(OnClick_Next);
        m_Previous_button = transform.FindChild<UISoulzButton>("Navi/Previous_button/btn_Area");
        m_Previous_button.onClick.AddListener(OnClick_Prev);
        
        // The list controller is not created here. It is attached in OnLoadedPart once this part
        // is loaded, and every list-based handler relies on it.
        LoadPart("SkillList");

        m_Inited = true;
    }

    void OnClick_SkillList()
    {
        ReShowUI();
    }

    void OnClick_Replay()
    {
        SetChallengeData(m_tblChall);
    }

    void OnClick_Next()
    {
        var _chall = m_SkillList.GetNext(m_tblChall);
        if(_chall != null)
        {
            SetChallengeData(_chall);
        }
    }

    void OnClick_Prev()
    {
        var _chall = m_SkillList.GetPrev(m_tblChall);
        if (_chall != null)
        {
            SetChallengeData(_chall);
        }
    }
    #endregion
    public static void ShowUIHelper()
    {
        UIManager.Instance.ShowUI_N<UIPopUp_SkillInfo_Simul>();
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        base.ShowUI(_params);

        // Each opening sets the list back to the Honor category before showing it.
        m_SkillList.SelectMenu(eSkillClass.Honor);
        ReShowUI();
    }

    void ReShowUI()
    {
        // The back button is shown only once a challenge has been played, since going back means
        // returning to that replay.
        if(m_tblChall == null)
        {
            m_SkillList.SetActiveBackBtn(false);
        }else
        {
            m_SkillList.SetActiveBackBtn(true);
        }

        m_SkillList.ShowUI();
    }

    public void SetChallengeData(TBL.ChallengeTable.Challenge _tblChallCurr)
    {
        ResetChallengeData(_tblChallCurr);
    }

    void ResetChallengeData(TBL.ChallengeTable.Challenge _tblChallCurr)
    {
        InitOnce();
        m_SkillList.HideUI();
        m_tblChall = _tblChallCurr;
        // The challenge's ChallengeTypeValue is used as the id of the skill row it shows.
        var tblSkill = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(m_tblChall.ChallengeTypeValue);

        m_skillInfo.SetData(tblSkill);
        BattleNetPacketManager.Instance.PlayReplayChallenge(m_tblChall.ID);
        
        var next = m_SkillList.GetNext(m_tblChall);
        var prev = m_SkillList.GetPrev(m_tblChall);

        // Next and Previous are shown only when the neighbouring challenge in the sorted list has
        // the same DisplayNum. For example, a current DisplayNum of 3 with a next of 3 shows Next,
        // while a next of 4 hides it. At either end of the list the neighbour is null and the
        // button hides.
        if (next != null && next.DisplayNum == m_tblChall.DisplayNum)
        {
            m_Next_button.SetLayoutActive(true);
        }
        else
        {
            m_Next_button.SetLayoutActive(false);
        }

        if(prev != null && prev.DisplayNum == m_tblChall.DisplayNum)
        {
            m_Previous_button.SetLayoutActive(true);
        }else
        {
            m_Previous_button.SetLayoutActive(false);
        }
    }

    public override void OnLoadedPart(string str)
    {
        base.OnLoadedPart(str);
        if(str == "SkillList")
        {
            m_SkillList = transform.Find("SkillList").gameObject.AddComponent<UIPopUp_SkillInfo_Simul_SkillList>();

            m_SkillList.InitOnce(SetChallengeData, OnClick_BackBtn);
        }
    }

    void OnClick_BackBtn()
    {
        HideSkillList();
    }
    

    public override void OnEscapeKeyPress()
    {
        HideSkillList();
    }

    public override bool CanEscapeKeyPress()
    {
        return true;
    }

    void HideSkillList()
    {
        // Back and Escape leave the list by replaying the current challenge, so nothing happens if
        // no challenge has been chosen yet or the list isn't open.
        if(m_tblChall != null && m_SkillList.gameObject.activeInHierarchy)
            ResetChallengeData(m_tblChall);
    }
}
