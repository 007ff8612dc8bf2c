/*
 * Popup that replays tactic (magic card) challenges, built the same way as the skill replay popup.
 * InitOnce adds the tactic info view, creates a magic card view under CardRoot, wires Next,
 * Previous, Replay and List, and loads the TacticlList part; OnLoadedPart then attaches the list
 * controller and gives it SetChallengeData to call when a challenge is picked. Choosing a
 * challenge hides the list, fills the info view and the card from the challenge's
 * ChallengeTypeValue, starts the replay by challenge id and sets which navigation buttons show.
 */
using UnityEngine;
using UnityEngine.UI;
using TBL.DataTable;

public class UIPopUp_TacticInfo_Simul : UIPopupBase
{
    UIPopUp_TacticInfo_Simul_TacticlList m_TacticlList;
    UISoulzButton m_Next_button;
    UISoulzButton m_Previous_button;

    TBL.ChallengeTable.Challenge m_tblChall;
    UITactic_Info_Simul m_tacticInfo;
    UICardMagic_N m_cardUI;
    bool m_Inited;

    #region EVENT_HANDLER
    public override void InitOnce()
    {
        if (m_Inited) return;

        m_tacticInfo = gameObject.AddComponent<UITactic_Info_Simul>();
        m_tacticInfo.InitOnce();
        // The card view is made once, for the Magic category, and ResetChallengeData refills it
        // for each challenge.
        m_cardUI = SoulzFactory.Instance.CreateUICardPrefab_N(transform.Find("CardRoot"), CardCategory.Magic) as UICardMagic_N;
        transform.FindChild<UISoulzButton>("Navi/List_button/btn_Area").onClick.AddListener(OnClick_TacticList);
        transform.FindChild<UISoulzButton>("Navi/Replay_button/btn_Area").onClick.AddListener(OnClick_Replay);
        m_Next_button = transform.FindChild<UISoulzButton>("Navi/Next_button/btn_Area");
        m_Next_button.onClick.AddListener(OnClick_Next);
        m_Previous_button = transform.FindChild<UISoulzButton>("Navi/Previous_button/btn_Area");
        m_Previous_button.onClick.AddListener(OnClick_Prev);
        
        // m_TacticlList stays null until OnLoadedPart handles this part, and ReShowUI and the
        // navigation handlers use it.
        LoadPart("TacticlList");

        m_Inited = true;
    }

    void OnClick_TacticList()
    {
        ReShowUI();
    }

    void OnClick_Replay()
    {
        SetChallengeData(m_tblChall);
    }

    void OnClick_Next()
    {
        var _chall = m_TacticlList.GetNext(m_tblChall);
        if(_chall != null)
        {
            SetChallengeData(_chall);
        }
    }

    void OnClick_Prev()
    {
        var _chall = m_TacticlList.GetPrev(m_tblChall);
        if (_chall != null)
        {
            SetChallengeData(_chall);
        }
    }
    #endregion
    public static void ShowUIHelper()
    {
        UIManager.Instance.ShowUI_N<UIPopUp_TacticInfo_Simul>();
    }


    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        base.ShowUI(_params);

        // Unlike the skill popup, no category is reselected here.
        ReShowUI();
    }

    void ReShowUI()
    {
        // The back button appears only once a challenge has been played, because going back
        // returns to that replay.
        if (m_tblChall == null)
        {
            m_TacticlList.SetActiveBackBtn(false);
        }
        else
        {
            m_TacticlList.SetActiveBackBtn(true);
        }

        m_TacticlList.ShowUI();
    }

    public void SetChallengeData(TBL.ChallengeTable.Challenge _tblChallCurr)
    {
        ResetChallengeData(_tblChallCurr);
    }

    void ResetChallengeData(TBL.ChallengeTable.Challenge _tblChallCurr)
    {
        InitOnce();
        m_TacticlList.HideUI();
        m_tblChall = _tblChallCurr;

        // The same ChallengeTypeValue feeds both the info view and the card view.
        m_tacticInfo.SetData(m_tblChall.ChallengeTypeValue);
        BattleNetPacketManager.Instance.PlayReplayChallenge(m_tblChall.ID);
        m_cardUI.SetData(m_tblChall.ChallengeTypeValue);

        var next = m_TacticlList.GetNext(m_tblChall);
        var prev = m_TacticlList.GetPrev(m_tblChall);

        // Navigation stays within one DisplayNum group. Next shows only if the next challenge in
        // list order has the same DisplayNum as the current one, and it hides at the end of the
        // list, where GetNext returns null.
        if (next != null && next.DisplayNum == m_tblChall.DisplayNum)
        {
            m_Next_button.SetLayoutActive(true);
        }else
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
        if(str == "TacticlList")
        {
            m_TacticlList = transform.Find("TacticlList").gameObject.AddComponent<UIPopUp_TacticInfo_Simul_TacticlList>();

            m_TacticlList.InitOnce(SetChallengeData, OnClick_BackBtn);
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
        // Back and Escape return from the list to the current replay. With no challenge chosen, or
        // with the list closed, nothing happens.
        if (m_tblChall != null && m_TacticlList.gameObject.activeInHierarchy)
            ResetChallengeData(m_tblChall);
    }
}
