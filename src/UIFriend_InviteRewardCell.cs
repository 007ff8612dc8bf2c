/*
 * Shows one reward row of an invite campaign: a grade number, the title, the description with
 * progress, a completion mark, and the reward item's icon and amount. SetData stores the display
 * number and campaign and redraws through UpdateUI, after InitOnce has found the child widgets and
 * blanked them on first use.
 */
using UnityEngine;
using UnityEngine.UI;

using static Net;
using TBL.DataTable;
using hive;
using eSkillAndItemType = eSectionType;

public class UIFriend_InviteRewardCell : MonoBehaviour
{
    /// <summary>
    /// UIFriend_InviteRewardList creates its row template from this prefab name and adds this
    /// component to it.
    /// </summary>
    public const string PrefabName = "UICell_FriendInviteAward";
    /// <summary>
    /// Stays -1 until SetData supplies the row number.
    /// </summary>
    int m_dataDisplayNum = -1;
    AppInvitationCampaign m_data;

    Text m_indexText;
    Text m_descText;
    Text m_titleText;

    Image m_awardIcon;
    Text m_awardCount;
    GameObject m_completed;


    bool m_inited = false;


    void InitOnce()
    {
        if (m_inited)
            return;

        m_indexText = SoulzUnityExtention.FindChild<Text>(transform, "Grade/Grade_num");
        m_indexText.text = string.Empty;

        m_descText = SoulzUnityExtention.FindChild<Text>(transform, "Des_text");
        m_descText.text = string.Empty;

        m_titleText = SoulzUnityExtention.FindChild<Text>(transform, "Title_text");
        m_titleText.text = string.Empty;

        m_awardIcon = SoulzUnityExtention.FindChild<Image>(transform, "Award/ItemIcon");
        m_awardCount = SoulzUnityExtention.FindChild<Text>(transform, "Award/Amount_num");
        GameUtil.SetDisableUITextLocalize(m_awardCount.gameObject);

        m_completed = transform.Find("Completed").gameObject;
        m_completed.SetActive(false);

        m_inited = true;
    }

    public void SetData(int _displayNum, AppInvitationCampaign _data)
    {
        InitOnce();

        m_dataDisplayNum = _displayNum;
        m_data = _data;

        UpdateUI();
    }

    


    /// <summary>
    /// With null data it returns early and the row keeps its previous contents.
    /// </summary>
    void UpdateUI()
    {
        if (m_data == null)
            return;
        
        m_indexText.text = m_dataDisplayNum.ToString();

        m_titleText.text = m_data.title;

        // For example, count 2 and limit 5 give "description ( 2 / 5 )".
        m_descText.text = Util.Format("{0} ( {1} / {2} )", m_data.description, m_data.count, m_data.limit);

        // Integer division, so the row counts as complete once count reaches limit: 3/5 gives 0,
        // and 5/5 gives 1. A limit of 0 or less is clamped to 1, so any count of 1 or more marks
        // the row complete.
        int complete_num = m_data.count / Mathf.Max(m_data.limit, 1);
        if (complete_num >= 1)
        {
            m_completed.SetActive(true);
        }
        else
        {
            m_completed.SetActive(false);
        }

        // Only the first dictionary entry is read, with its key as the item tid and its value as
        // the amount; if there are no entries, tid stays 0.
        int item_tid = 0;
        int item_count = 0;
        foreach(var it in m_data.item.ToDictionary())
        {
            //it.key == tid, it.value == count
            item_tid = Util.ConvertToInt32(it.Key);
            item_count = Util.ConvertToInt32(it.Value);
            break;
        }


        // A null table result clears both the icon and the amount.
        SkillAndItem item_tbl = TBL.Container<SkillAndItemManager, SkillAndItem, int>.GetData(item_tid);
        if (item_tbl == null)
        {
            m_awardIcon.sprite = null;
            m_awardCount.text = string.Empty;
        }
        else
        {
            // Items and scraps use the item icon atlas and skills use the skill icon bundle; other
            // section types keep the old sprite but still show the amount.
            if (item_tbl.SectionType == (int)eSkillAndItemType.Item)
            {
                m_awardIcon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Item_Icon, item_tbl.Icon);
            }
            else if (item_tbl.SectionType == (int)eSkillAndItemType.Skill)
            {
                m_awardIcon.sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_skillicon, item_tbl.Icon);
            }
            else if (item_tbl.SectionType == (int)eSkillAndItemType.Scrap)
            {
                m_awardIcon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Item_Icon, item_tbl.Icon);
            }
            


            m_awardCount.text = item_count.ToString();
        }

        
    }

}
