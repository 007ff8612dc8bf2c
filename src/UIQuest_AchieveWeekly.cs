/*
 * Weekly achievement quest page. RefreshUI reads the weekly date window and quest list from
 * SoulzData, writes the period and time left, sorts the quests, and resizes the base class
 * scroller, whose cells are filled by SetCellView. Claiming one quest or all of them goes through
 * the server and runs RefreshUI again when it completes. The text fields are found only in
 * InitOnce, so ShowUI must run before RefreshUI is called directly.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class UIQuest_AchieveWeekly : UIQuest_AchieveBase
{
    [SerializeField] List<Net.QuestData> m_quests;

    /* View */
    Text m_titleText;
    Text m_durationText;
    Text m_leftTimeText;

    bool m_inited;

    public void InitOnce()
    {
        if (m_inited) return;
        // The flag is set before the base setup and the lookups, so a second call returns even if
        // setup has not yet finished.
        m_inited = true;

        // Registers the cell filler and the claim-all handler with the base class's two-argument
        // InitOnce.
        InitOnce(SetCellView, OnClick_ClaimAll);

        // ui
        m_titleText = this.transform.FindChild<Text>("Title_text");
        m_titleText.text = string.Empty;

        m_durationText = this.transform.FindChild<Text>("Duration_num");

        m_leftTimeText = this.transform.FindChild<Text>("LeftTime_text");
    }

    public void ShowUI()
    {
        InitOnce();

        RefreshUI();
    }

    /* ================================================================================ */

    public void RefreshUI()
    {
        System.DateTime startTime;
        System.DateTime endTime;
        System.DateTime serverTime;

        SoulzData.GetLocalAchieveWeeklyDate(out startTime, out endTime, out serverTime);

        /* Duration */
        m_titleText.text = TableUtil.GetString(1000013027);
        m_durationText.text = startTime.ToString("MM-dd HH:mm") + " ~ " + endTime.ToString("MM-dd HH:mm");
        // Minutes left, truncated toward zero; e.g. 90.9 minutes gives 90, and an end time already
        // past gives a negative value.
        int leftTime = (int)endTime.Subtract(serverTime).TotalMinutes;
        m_leftTimeText.text = Util.Format(TableUtil.GetString(1000013130), Util.ConvertMinuteTimeToString(leftTime));

        /* quests */
        List<Net.QuestData> dailyquests = SoulzData.GetAchieveWeeklyQuestList();

        // m_quests is replaced with the sorted list before SetCount, so the cell callbacks index
        // the new list.
        this.m_quests = SoulzData.SorteAchieveDailyOrWeekly(dailyquests);
        this.m_scroler.SetCount(m_quests.Count);
    }

    /* ================================================================================ */

    // 주간 퀘스트 클릭
    void OnClick_Reward(Net.QuestData qd)
    {
        Net.Instance.RewardQuestReq(qd.tid, () =>
        {
            RefreshUI();
        });
    }

    void SetCellView(GameObject _Go, int _dataIndex)
    {
        if (_Go == null) return;
        // Indexes past the end of the list are hidden instead of bound.
        if (m_quests.Count <= _dataIndex)
        {
            _Go.SetActive(false);
            return;
        }
        _Go.SetActive(true);

        var cell = _Go.GetComponent<UIQuest_AchieveCell>();
        cell.SetData(m_quests[_dataIndex]);
        // The handler is reassigned on every bind, so a recycled cell always calls back into this
        // page.
        cell.onClick_Reward = OnClick_Reward;
    }

    void OnClick_ClaimAll()
    {
        ClaimAll(m_quests, () => { RefreshUI(); });
    }
}
