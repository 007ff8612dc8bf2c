/*
 * Fills the arena reward list each time its object is enabled, so opening it from the arena panel
 * always shows current data. Old rows under List_grid are removed first. Then one row is built for
 * each arena table key from 1 to 5, showing its name and up to two rewards. The row that matches
 * the user's current win count is drawn disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TBL.RewardTable;

public class UIArenaReward_List : MonoBehaviour
{
    void OnEnable()
    {
        var list = transform.Find("List_grid");
        UIBase.RemoveChildren(list);

        for (int i = 1; i <= 5; i++)
        {
            var reward_table = TBL.Container<ArenaManager, Arena, int>.map[i];

            var go_ArenaRewardInfo = SoulzFactory.Instance.CreateUIcellObject(list, "UICell_ArenaBonusReward");
            go_ArenaRewardInfo.SetActive(true);

            go_ArenaRewardInfo.transform.FindChild<Text>("Title_text").text = TableUtil.GetString(reward_table.RewardNameID);

            // A reward slot is shown and filled only when its item ID is positive; the icon path
            // comes from the mail icon lookup.
            go_ArenaRewardInfo.transform.Find("Rewards/Reward_icon01").gameObject.SetActive(reward_table.RewardItem01 > 0);
            go_ArenaRewardInfo.transform.Find("Rewards/Reward_num01").gameObject.SetActive(reward_table.RewardItem01 > 0);

            if (reward_table.RewardItem01 > 0)
            {
                go_ArenaRewardInfo.transform.FindChild<Image>("Rewards/Reward_icon01").sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Item_Icon, SoulzData.GetMailIconPath(reward_table.RewardItem01, SoulzData.MailReceiveType.MailIconType));
                go_ArenaRewardInfo.transform.FindChild<Text>("Rewards/Reward_num01").text = reward_table.RewardCount01.ToString();
            }

            go_ArenaRewardInfo.transform.Find("Rewards/Reward_icon02").gameObject.SetActive(reward_table.RewardItem02 > 0);
            go_ArenaRewardInfo.transform.Find("Rewards/Reward_num02").gameObject.SetActive(reward_table.RewardItem02 > 0);

            if (reward_table.RewardItem02 > 0)
            {
                go_ArenaRewardInfo.transform.FindChild<Image>("Rewards/Reward_icon02").sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Item_Icon, SoulzData.GetMailIconPath(reward_table.RewardItem02, SoulzData.MailReceiveType.MailIconType));
                go_ArenaRewardInfo.transform.FindChild<Text>("Rewards/Reward_num02").text = reward_table.RewardCount02.ToString();
            }

            // Compares the table key with the win count: with arena_ticket_win 3, the third row is
            // disabled and the rest are drawn normally.
            if (SoulzData.mainData.t_user.arena_ticket_win == i)
            {
                go_ArenaRewardInfo.transform.FindChild<UISoulzButton>("btnArea").SetLayoutDisable();
            }
            else
            {
                go_ArenaRewardInfo.transform.FindChild<UISoulzButton>("btnArea").SetLayoutNormal();
            }
        }
    }
}
