using UnityEngine;
using UnityEngine.UI;
using e_ClanRole = eClanRole;

/// <summary>
/// One row of the guild join list, showing either a pending invite or a join request, with the
/// buttons the local player's role allows.
/// </summary>
public class UICell_ClanInviteList : MonoBehaviour
{
    public void OnClick_Root() 
    {
        UIPopUp_UserInfoNew.ShowUIHelper(m_memberData.user_uid);
    }

    public void OnClick_Accept()
    {
        Net.Instance.ClanAcceptMember(m_memberData.user_uid, UpdateInviteList);
    }

    public void OnClick_Decline()
    {
        Net.Instance.ClanRefuseMember(m_memberData.user_uid, UpdateInviteList);
    }

    public void OnClick_InviteCancel()
    {
        Net.Instance.ClanCancelInvite(m_memberData.user_uid, UpdateInviteList);
    }

    /// <summary>
    /// Passed to each network call as its completion callback so the owner can rebuild the list
    /// after the server answers.
    /// </summary>
    private void UpdateInviteList()
    {
        if( null != m_renew )
        {
            m_renew();
        }
    }

    /// <summary>
    /// A null _data leaves the previous member and callback in place, so the buttons still act on
    /// the last row shown.
    /// </summary>
    public void SetData(Net.ClanMemberData _data, System.Action _renew)
    {
        // Init runs first so the cached child references exist even when the data is rejected.
        InitOnce();
        if(null == _data)
            return;

        m_memberData = _data;
        m_renew = _renew;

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

        // 버튼 활성화 처리.
        if(SoulzData.mainData.t_user.clan_role == (int)e_ClanRole.REGULAR || SoulzData.mainData.t_user.clan_role == (int)e_ClanRole.NONE)
        {
            m_btnAccept.SetActive(false);
            m_btnDecline.SetActive(false);
            m_btnInviteCancel.SetActive(false);
        }
        else
        {
            // A join status other than these two leaves the buttons as they were, which can be
            // left over from the row's previous data.
            if(m_memberData.join_status == (int)e_ClanJoinStatus.REQUESTED)
            {
                m_btnAccept.SetActive(true);
                m_btnDecline.SetActive(true);
                m_btnInviteCancel.SetActive(false);
            }
            else if(m_memberData.join_status == (int)e_ClanJoinStatus.INVITED)
            {
                m_btnAccept.SetActive(false);
                m_btnDecline.SetActive(false);
                m_btnInviteCancel.SetActive( true );
            }
        }
    }

    /// <summary>
    /// Caches child lookups and adds click listeners once; calling it again would add duplicate
    /// listeners, hence the flag.
    /// </summary>
    public void InitOnce()
    {
        if (is_inited)
            return;

        m_userGrade = transform.FindChild<Text>("UserGrade/Grade_num");
        m_gradeIcon = transform.FindChild<Image>("UserGrade/GradeIcon");
        m_userID = transform.FindChild<Text>("Text/UserID_text");

        m_OnLine = transform.Find("OnLine").gameObject;
        m_OffLine = transform.Find("Offline").gameObject;

        m_btnAccept = transform.Find("Accept").gameObject;
        m_btnDecline = transform.Find("Decline").gameObject;
        m_btnInviteCancel = transform.Find("InviteCancel").gameObject;

        var btn = transform.FindChild<UISoulzButton>("Accept/btn_Area");
        btn.onClick.AddListener(OnClick_Accept);
        btn = transform.FindChild<UISoulzButton>("Decline/btn_Area");
        btn.onClick.AddListener(OnClick_Decline);
        btn = transform.FindChild<UISoulzButton>("InviteCancel/btn_Area");
        btn.onClick.AddListener(OnClick_InviteCancel);

        btn = transform.FindChild<UISoulzButton>("btnArea");
        btn.onClick.AddListener(OnClick_Root);

        is_inited = true;
    }

    Net.ClanMemberData m_memberData;
    System.Action m_renew;

    Text		m_userGrade;
    Image		m_gradeIcon;
    Text		m_userID;

    GameObject	m_OnLine;
    GameObject	m_OffLine;

    GameObject m_btnAccept;
    GameObject m_btnDecline;
    GameObject m_btnInviteCancel;
    

    bool is_inited = false;
}
