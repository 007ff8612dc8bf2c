/*
 * Fills one cell of a daily attendance reward row from an ItemData and its zero-based index. The
 * index picks the layout: index 6 shows a large illustration and the box contents text, while
 * other indices show the small item icon. The completed mark comes from the user's attendance
 * count, and GetContentNames turns a box item's slots into the contents text.
 */
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using static Net;
using TBL;
using TBL.DataTable;
using TBL.EventTable;
using ContianerUseItem = TBL.Container<TBL.DataTable.UseItemManager, TBL.DataTable.UseItem, int>;
using ContianerSkillAndItem = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>;

public class UICell_DailyReward : MonoBehaviour {

    bool is_inited = false;
    public void InitOnce()
    {

        if (is_inited)
            return;
        
        is_inited = true;
    }

    /// <summary>
    /// Reads box slots 1 to 6 of the use-item row and adds one line per slot whose id and amount
    /// are both positive, as the item name, three spaces, X and the amount. A tid with no use-item
    /// row gives an empty string.
    /// </summary>
    public string GetContentNames( int _tid)
    {
        string Name = string.Empty;
        UseItem item = ContianerUseItem.GetData(_tid);
        if(item != null)
        {
            for (int i = 1; i <= 6; i++)
            {
                int id;
                int amount;
                int weight;
                item.GetInBox(i, out id, out amount, out weight);


                if (id > 0 && amount > 0)
                {
                    Name += TableLocalize.Text_Name(ContianerSkillAndItem.GetData(id));
                    Name += "   X" + amount;
                    Name += "\n";
                }
            }
        }
        return Name;
    }
    public void SetData(ItemData data,int i)
    {
        // The index is zero-based, so an attendance_count of 3 marks the cells at i 0, 1 and 2.
        bool iscMark = SoulzData.mainData.t_user.attendance_count >= i+1;

        gameObject.SetActive(true);
        SkillAndItem it = ContianerSkillAndItem.GetData(data.tid);
        transform.Find("Reward_icon").gameObject.SetActive(i!=6);
        transform.Find("Reward_image").gameObject.SetActive(i == 6);
        transform.Find("Inbox_text").gameObject.SetActive(i == 6);
        // The contents text is built for every index, but the object holding it is only active at
        // index 6.
        transform.FindChild<Text>("Inbox_text").text = GetContentNames(data.tid);
        transform.Find("Completed").gameObject.SetActive(iscMark);
        if (i == 6)
        {
            transform.FindChild<Image>("Reward_image").sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_Itemillust, it.ItemIllust);
        }
        else
        {
            transform.Find("Reward_icon/Soul_icon").gameObject.SetActive(it.SectionType == 7);
            transform.FindChild<Image>("Reward_icon").sprite = UIItemBase_N.GetItemSprite(it);
        }
        transform.FindChild<Text>("Reward_text").text = TableLocalize.Text_Name(it);
        transform.FindChild<Text>("Reward_num").text = Util.ToNumberWithComma(data.cnt);
        // The title shows i+1, so the cell at i 0 reads as day 1.
        transform.FindChild<Text>("Title_text").text = Util.Format(TableUtil.GetString(1100005011), (i+1));
    }
}
