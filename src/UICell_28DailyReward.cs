/*
 * Fills one cell of a 28-day attendance grid from two table rows: the day this cell stands for and
 * the day the player has reached. The cell is turned on before any check, so a null row or an
 * unknown item leaves it visible but unfilled. Otherwise it shows the item's icon, name, amount
 * and day title, and sets the completed, today and special-day markers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using static Net;
using TBL;
using TBL.DataTable;
using TBL.EventTable;
using ContianerSkillAndItem = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>;

public class UICell_28DailyReward : MonoBehaviour {

    bool is_inited = false;
    public void InitOnce()
    {

        if (is_inited)
            return;
        
        is_inited = true;
    }

    public void SetData(Days28 tbl, Days28 tblAttendanceReward)
    {
        gameObject.SetActive(true);
        if (tbl == null)
            return;
        if (tblAttendanceReward == null)
            return;

        SkillAndItem it = ContianerSkillAndItem.GetData(tbl.ShowItemID);
        if (it == null)
            return;

        // A day counts as done once the reached day is at or past it, e.g. a reached day of 5
        // marks days 1 to 5.
        bool isWathced = tblAttendanceReward.DayNo >= tbl.DayNo;
        // Any exception here, such as a missing child path, is caught and dropped, so the fields
        // set before it keep their new values.
        try
        {
            transform.Find("Completed").gameObject.SetActive(isWathced);
            transform.Find("Reward_icon/Soul_icon").gameObject.SetActive(it.SectionType == 7);
            transform.FindChild<Image>("Reward_icon").sprite = UIItemBase_N.GetItemSprite(it);
            transform.FindChild<Text>("Reward_text").text = TableLocalize.Text_Name(it);
            transform.FindChild<Text>("Reward_num").text = Util.ToNumberWithComma(tbl.ShowAmount);
            transform.FindChild<Text>("Title_text").text = Util.Format(TableUtil.GetString(1100005011), tbl.DayNo);
            // Days that are a multiple of 7, such as 7, 14, 21 and 28, get the special background.
            transform.Find("SpecialBG").gameObject.SetActive(tbl.DayNo % 7 == 0);
            transform.Find("Completed/Today").gameObject.SetActive(tbl.DayNo == tblAttendanceReward.DayNo);
        }
        catch (Exception)
        {
        }      
    }

}
