/*
 * Defines the cells for the friend-invite screen: a reward row that shows a title and description,
 * and an invite row that shows a profile identifier and reports button presses. Each cell finds
 * its child widgets in InitOnce, which SetData calls first, so a cell can be filled right after it
 * is created. The invite row sends every press, tagged with an eButtonID, to the delegate given in
 * SetData along with the profile it holds.
 */
using UnityEngine;
using UnityEngine.UI;
using hive;

/// <summary>
/// Plain data for one reward row; UIFriend_InviteAwardCell reads only the title and description.
/// </summary>
public class FriendInviteAwardData
{
    public int awardGrade;
    public string awardTitle;
    public string awardDesc;
    public bool isComplete;
}

// 우정 보상 케이스
public class UIFriend_InviteAwardCell : MonoBehaviour
{
    private FriendInviteAwardData m_awardData;

    private Text m_awardTitle;
    private Text m_awardDesc;
    private GameObject m_award;
    private GameObject m_complete;

    private bool m_inited;

    public void InitOnce()
    {
        if (m_inited)
            return;

        m_awardTitle = SoulzUnityExtention.FindChild<Text>(gameObject.transform, "Title_text");
        m_awardDesc = SoulzUnityExtention.FindChild<Text>(gameObject.transform, "Des_text");

        // The Award and Completed children start hidden, and SetData never turns them on.
        m_award = SoulzUnityExtention.FindChild<Transform>(gameObject.transform, "Award").gameObject;
        m_award.SetActive(false);
        m_complete = SoulzUnityExtention.FindChild<Transform>(gameObject.transform, "Completed").gameObject;
        m_complete.SetActive(false);

        m_inited = true;
    }

    public void SetData(FriendInviteAwardData _award_data)
    {
        InitOnce();

        m_awardData = _award_data;

        // A null entry is stored, but the texts from the previous data stay on screen.
        if (m_awardData == null)
            return;

        m_awardTitle.text = _award_data.awardTitle;
        m_awardDesc.text = _award_data.awardDesc;
    }
}

public abstract class UIFriend_InviteCellBase : MonoBehaviour
{
}
public class UIFriend_InviteFriendCell : UIFriend_InviteCellBase
{
    public enum eButtonID
    {
        Info = 0,
        Invite,
        Wait,
    }

    /// <summary>
    /// Receives which button was pressed and the profile the cell held at that moment, which is
    /// null if SetData was given null.
    /// </summary>
    public delegate void OnClick_Delegate(eButtonID _btn_id, ProfileHive _data);

    private ProfileHive m_data = null;
    private OnClick_Delegate m_OnClick_Event;

    private GameObject m_hive;
    private GameObject m_addFriendBtn;

    private Text m_identifier;

    private bool m_inited = false;
    
    public void InitOnce()
    {
        if (m_inited)
            return;

        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "btnArea").onClick.AddListener(() => { OnClick_Button(eButtonID.Info); });
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "AddFriendButtons/AddRequest/btn_Area").onClick.AddListener(() => { OnClick_Button(eButtonID.Invite); });
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "AddFriendButtons/Wait/btn_Area").onClick.AddListener(() => { OnClick_Button(eButtonID.Wait); });

        // 페북, 친구초대 리스트에서는 표시하지 않는다
        SoulzUnityExtention.FindChild<Transform>(transform, "Facebook").gameObject.SetActive(false);
        // The Wait button is hidden while its parent group stays visible, so only AddRequest and
        // the info area can be pressed.
        transform.Find("AddFriendButtons/Wait").gameObject.SetActive(false);

        m_hive = SoulzUnityExtention.FindChild<Transform>(transform, "Hive").gameObject;
        m_identifier = SoulzUnityExtention.FindChild<Text>(transform, "Text/UserID_text");
        m_identifier.text = string.Empty;

        var addFriendBtns = transform.Find("AddFriendButtons").gameObject;
        addFriendBtns.SetActive(true);//포탠3.15버전 UI변겨으로 해빌해제, Wait버튼이 표시되지 않도록 위에서 꺼버림

        m_addFriendBtn = transform.Find("AddFriendButtons/AddRequest").gameObject;
        
        m_inited = true;
    }

    public void SetData(ProfileHive _data, OnClick_Delegate _OnClick_Event)
    {
        InitOnce();

        m_data = _data;
        m_OnClick_Event = _OnClick_Event;

        // With null data the delegate is still stored, so later clicks report null, and the
        // identifier keeps its previous text.
        if (m_data == null)
            return;

        m_identifier.text = _data.identifier;
        m_hive.SetActive(true);
        m_addFriendBtn.SetActive(true);
    }

    /// <summary>
    /// Clicks before SetData, or when SetData was given a null delegate, do nothing.
    /// </summary>
    void OnClick_Button(eButtonID _btn_id)
    {
        if (m_OnClick_Event != null)
            m_OnClick_Event(_btn_id, m_data);
    }
}
