/*
 * Shows one level-up reward row and decides whether it can be claimed now. SetData takes an index
 * into the LevelUp list and the ID of the one row that may be claimed. It picks among hidden,
 * claim, waiting and completed by comparing the row's RequiredLV with the user's grade and
 * event_reward_level. Clicks on either button send the claim request only when the same conditions
 * that show the claim state still hold. HasLevelUpReward works out which row ID is claimable.
 */
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using static Net;
using TBL;
using TBL.EventTable;
using TBL.DataTable;
using ContianerSkillAndItem = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>;
using ContainerLevelUp = TBL.Container<TBL.EventTable.LevelUpManager, TBL.EventTable.LevelUp, int>;

public class UICell_LvUpReward : MonoBehaviour {
    /// <summary>
    /// Only the row whose ID matches this value shows Claim; other eligible rows show Waiting.
    /// </summary>
    int m_claimID;
    LevelUp m_data;
    

    Image m_UserGradeIcon;
    Text m_Title_text;
    Image m_Reward_icon;
    Text m_Reward_num;
    Text m_Reward_type;
    GameObject m_Claim;
    GameObject m_Completed;
    GameObject m_Waiting;

    public void InitOnce()
    {
        if (is_inited)
            return;

        m_UserGradeIcon = transform.FindChild<Image>("LV_icon");
        m_UserGradeIcon.sprite = null;
        m_Title_text = transform.FindChild<Text>("Title_text");
        m_Reward_icon = transform.FindChild<Image>("Reward_icon");
        m_Reward_icon.sprite = null;
        m_Reward_num = transform.FindChild<Text>("Reward_num");
        m_Reward_type = transform.FindChild<Text>("Reward_text");
        m_Claim = transform.Find("Claim").gameObject;
        m_Completed = transform.Find("Completed").gameObject;
        m_Waiting =transform.Find("Wating").gameObject;

        transform.FindChild<UISoulzButton>("btn_Area").onClick.AddListener(OnClick_Event);
        transform.FindChild<UISoulzButton>("Claim/btnArea").onClick.AddListener(OnClick_Event);

        is_inited = true;
    }

    void OnClick_Event()
    {
        // Rechecks against the current user data at click time rather than trusting the state
        // drawn by SetData.
        if (m_data.RequiredLV <= SoulzData.mainData.t_user.user_grade &&
            m_data.RequiredLV > SoulzData.mainData.t_user.event_reward_level &&
            m_data.ID == m_claimID)
        {
            Net.Instance.EventRewardLevel(null);
        }
    }

    bool is_inited = false;
    public void SetData(int _dataIndex, int _claimID)
    {
        InitOnce();
        m_data      = ContainerLevelUp.list[_dataIndex];
        m_claimID   = _claimID;        
        m_UserGradeIcon.sprite = TableUtil.GetPlayerGradeImage(m_data.RequiredLV);
        m_Title_text.text = string.Format(TableUtil.GetString(1100005019),m_data.RequiredLV);
        SkillAndItem item = ContianerSkillAndItem.GetData(m_data.AwardItemID);
        m_Reward_icon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Item_Icon, item.Icon);
        m_Reward_type.text = TableLocalize.Text_Name(item);
        m_Reward_num.text = m_data.AwardAmount.ToString();

        // Example with grade 10 and reward level 5: a row needing 12 shows nothing, a row needing
        // 8 with the matching ID shows Claim, another row needing 8 shows Waiting, and a row
        // needing 5 shows Completed.
        if (m_data.RequiredLV > SoulzData.mainData.t_user.user_grade)
        {
            m_Claim.SetActive(false);
            m_Completed.SetActive(false);
            m_Waiting.SetActive(false);
        }
        else if (m_data.RequiredLV > SoulzData.mainData.t_user.event_reward_level)
        {
            if (m_data.ID == m_claimID)
            {
                m_Claim.SetActive(true);
                m_Completed.SetActive(false);
                m_Waiting.SetActive(false);
            }
            else
            {
                m_Claim.SetActive(false);
                m_Completed.SetActive(false);
                m_Waiting.SetActive(true);
            }
        }
        else
        {
            m_Claim.SetActive(false);
            m_Completed.SetActive(true);
            m_Waiting.SetActive(false);
        }
    }

    /// <summary>
    /// Finds the row whose RequiredLV equals event_reward_level and takes the ID after it, or ID 1
    /// if no row matches. That row is claimable when its RequiredLV is within the user's grade and
    /// above the reward level. For example, reward level 5 at ID 3 gives next ID 4, and if ID 4
    /// needs 8 with grade 10, the method returns true with 4. Otherwise it returns false with -1.
    /// </summary>
    public static bool HasLevelUpReward(out int _levelUpTid)
    {
        _levelUpTid = -1;
        int nextLevelUpTid = 1;
        LevelUp tempLvUp = ContainerLevelUp.list.Find(x => x.RequiredLV == SoulzData.mainData.t_user.event_reward_level);
        if (tempLvUp != null)
        {
            nextLevelUpTid = tempLvUp.ID + 1;
        }

        bool bhasEventRewardLevel = false;
        foreach (LevelUp it in ContainerLevelUp.list)
        {
            if (it.RequiredLV > SoulzData.mainData.t_user.user_grade)
                continue;

            if (it.RequiredLV > SoulzData.mainData.t_user.event_reward_level && it.ID == nextLevelUpTid)
            {
                bhasEventRewardLevel = true;
                _levelUpTid = nextLevelUpTid;
                break;
            }
        }
        return bhasEventRewardLevel;
    }
}
