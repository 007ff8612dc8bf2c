/*
 * Shows the clan info page: a detail view of the clan plus Members, Edit and Leave buttons.
 * InitOnce creates the UIClanInfo_Detail component and wires each button. UpdateClanInfo activates
 * the page, fills the detail view from SoulzData.myClanData, and sets which buttons are visible
 * from the user's clan membership and role. Edit switches the clan panel to the management tab,
 * and Leave confirms with the user before sending the leave request.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIClan_ClanInfo : UIClanPageBase
{
    UIClanInfo_Detail   m_clanInfoDetail;
    GameObject          m_membersBtnObject;
    GameObject          m_editBtnObject;
    GameObject          m_leaveBtnObject;
    UISoulzButton       m_membersButtonArea;

    bool is_inited = false;

    public UIClan_ClanInfo() { }

    public override void InitOnce()
    {
        if (is_inited == true)
            return;

        // The detail component is added to this same object and initialized once here.
        m_clanInfoDetail = gameObject.AddComponent<UIClanInfo_Detail>();
        m_clanInfoDetail.InitOnce();

        m_membersBtnObject  = transform.Find("Buttons/Members_button").gameObject;
        m_editBtnObject     = transform.Find("Buttons/Edit_button").gameObject;
        m_leaveBtnObject    = transform.Find("Buttons/Leave_button").gameObject;

        m_membersButtonArea = transform.FindChild<UISoulzButton>("Buttons/Members_button/btnArea");
        m_membersButtonArea.onClick.AddListener(OnClick_Member);
        UISoulzButton editButtonArea = transform.FindChild<UISoulzButton>("Buttons/Edit_button/btnArea");
        editButtonArea.onClick.AddListener(OnClick_Edit);
        UISoulzButton leaveButtonArea = transform.FindChild<UISoulzButton>("Buttons/Leave_button/btnArea");
        leaveButtonArea.onClick.AddListener(OnClick_Leave);
        
        is_inited = true;
    }

    public void OnClick_Member()
    {
        if (SoulzData.myClanData == null)
            return;

        // Requests the member list for the cached clan with no callback, and does nothing when
        // there is no cached clan.
        Net.Instance.ClanMember(SoulzData.myClanData.clan_uid, SoulzData.myClanData.title, null);
    }

    public void OnClick_Edit()
    {
        var ui = UIManager.Instance.GetUI_N<UIClanPanel>();
        // ClanManagement has no tab button, so this is how the management page is reached.
        ui.SetTab(UIClanPanel.eTabPageMain.ClanManagement);
    }

    public void OnClick_Leave()
    {
        if (SoulzData.mainData.t_user.clan_uid <= 0)
            return;

        // The confirmation text is format string 1200002010 filled with the user's clan name.
        string str = Util.Format(TableUtil.GetString(1200002010), SoulzData.mainData.t_user.clan_name);
        UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.YesNo, str,
                                                (ePopUpAskResult __ask_result) =>
                                                {
                                                    if(__ask_result == ePopUpAskResult.Yes)
                                                    {
                                                        // The leave request is sent only after the user
                                                        // answers Yes, and the OK popup appears from the
                                                        // request's callback.
                                                        Net.Instance.ClanLeave(() =>
                                                        {
                                                            UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.Ok, TableUtil.GetString(1100004085));
                                                        });
                                                    }
                                                }
                                                );
    }

    public void OnClick_Cancel()
    {
    }

    /// <summary>
    /// This override does not call base.ShowUI, so the page is not activated here. It becomes
    /// active when UpdateClanInfo calls base.ShowUI.
    /// </summary>
    public override void ShowUI()
    {
        InitOnce();
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIClanPanel_Tab_ClanInfo_MembersButton, m_membersButtonArea);
    }

    public override void UpdateClanInfo()
    {
        base.UpdateClanInfo();
        // Activates the page, which ShowUI above leaves to this method.
        base.ShowUI();

        if (SoulzData.myClanData != null)
        {
            m_clanInfoDetail.SetInfo(SoulzData.myClanData);
        }

        bool isMyClan = SoulzData.mainData.t_user.clan_uid > 0;
        if (isMyClan)
        {
            m_membersBtnObject.SetActive ( true );
            m_leaveBtnObject.SetActive ( true );
            // Only clan roles 1, 2 and 3 get the Edit button, while Members and Leave are shown to
            // every member.
            bool hasAuthority = SoulzData.mainData.t_user.clan_role == 1 || SoulzData.mainData.t_user.clan_role == 2 || SoulzData.mainData.t_user.clan_role == 3;
            m_editBtnObject.SetActive ( hasAuthority );
        }
        else
        {
            m_membersBtnObject.SetActive ( false );
            m_editBtnObject.SetActive ( false );
            m_leaveBtnObject.SetActive ( false );
        }
    }

    public override void HideUI()
    {
        base.HideUI();

    }
}
