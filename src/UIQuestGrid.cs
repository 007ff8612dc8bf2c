using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using TBL;
using TBL.DataTable;
using TBL.StringTable;

using static Net;
using StringTable = TBL.StringTable;
using Quest = TBL.DataTable.Quest;
using QuestManager = TBL.DataTable.QuestManager;

/// <summary>
/// Drives a single quest slot, index 0. InitOnce builds the cell and wires its buttons, RefreshUI
/// picks the quest to show, and SetQuestData redraws the cell for one of three states. questDatas,
/// states and m_cellRects are parallel lists with one entry each for that slot. A countdown
/// listener fills the waiting labels, and when it ends it schedules one quest reset request.
/// </summary>
public class UIQuestGrid : MonoBehaviour
{
    /// <summary>
    /// Set once in InitOnce. It picks the cell prefab and turns on the bottom-panel behaviour in
    /// Update and RefreshUI; None is the value before InitOnce runs.
    /// </summary>
    public enum INSTANE_TYPE
    {
        None,
        UIBottomPanel,
        UIQuestPanel,
    }
    /// <summary>
    /// small shows the compact row, or the claim row once the quest is complete; big shows the
    /// expanded SelectedQuest panel; waiting shows the countdown when there is no quest.
    /// </summary>
    public enum UI_Quest_STATE
    {
        small,
        big,
        waiting,
    }


    private bool m_inited = false;
    /// <summary>
    /// Holds the state last passed to RefreshUI. When it is big, the Close icon is hidden and
    /// OnClick_Big returns early, so the expanded panel stays open.
    /// </summary>
    private UI_Quest_STATE defaultState = UI_Quest_STATE.small;

    private INSTANE_TYPE instanceType = INSTANE_TYPE.None;
    /// <summary>
    /// Added in InitOnce; it reports the time left until the user's daily_quest_reset_time.
    /// </summary>
    private RemainTimeListener m_RemainTimeListener = null;

    /// <summary>
    /// InitOnce seeds this with one null so SetQuestData can assign index 0 without growing the
    /// list; states gets its waiting entry at the same time.
    /// </summary>
    private List<QuestData> questDatas = new List<QuestData>();
    private List<UI_Quest_STATE> states = new List<UI_Quest_STATE>();
    /// <summary>
    /// Both countdown labels, the one in the waiting cell and the one in the waiting-buttons area,
    /// get the same text on every timer tick.
    /// </summary>
    private List<Text> remainTimes = new List<Text>();

    Transform questCell0;

    /// <summary>
    /// Also used by SetQuestData to find the clone as "Quest0/&lt;cell_name&gt;(Clone)", so it must
    /// match the name of the instantiated object.
    /// </summary>
    private string cell_name = "UICell_BaseQuest_Lobby";
    /// <summary>
    /// Rect of the expanded panel; Update uses it to detect taps outside that panel.
    /// </summary>
    private List<RectTransform> m_cellRects = new List<RectTransform>();
    /// <summary>
    /// Set by the first completed countdown and never cleared here, so this component schedules at
    /// most one reset request.
    /// </summary>
    private bool resetQuestReq = false;

    // 토토리얼버튼들
    private UISoulzButton m_RecentQuestBtnArea = null;
    private UISoulzButton m_ClaimQuestBtnArea  = null;
    private UISoulzButton[] m_gotoQuestBtnList = null;

    /// <summary>
    /// Must run before RefreshUI, SetQuestData, Update or any click, because those index states[0],
    /// questDatas[0] and m_cellRects[0] and use the button fields filled here. A second call
    /// returns at once, so listeners are never attached twice.
    /// </summary>
    public void InitOnce(INSTANE_TYPE _instanceType)
    {
        if (m_inited == true)
            return;

        m_inited = true;

        instanceType = _instanceType;

        // Any type other than UIBottomPanel, including None, uses the UICell_BaseQuest prefab.
        if (instanceType == INSTANE_TYPE.UIBottomPanel)
            cell_name = "UICell_BaseQuest_Lobby";
        else
            cell_name = "UICell_BaseQuest";

        // 퀘스트 목록 설정
        states.Add(UI_Quest_STATE.waiting);
        // With this null in place, every click handler returns early until real quest data is
        // assigned.
        questDatas.Add(null);
        // The two delegates forward tick and completion to this class; the reset time is read from
        // user data once, at this moment.
        m_RemainTimeListener = gameObject.AddComponent<RemainTimeListener>();

        m_RemainTimeListener.Init(delegate(double remain_total_seconds)
        {
            OnRemainTimer_Changed(remain_total_seconds);
        },
        delegate()
        {
            OnRemainTimer_Complete();
        }, SoulzData.mainData.t_user.daily_quest_reset_time);

        UISoulzButton btn = null;

        m_cellRects.Clear();

        int i = 0;
        // With i fixed at 0, the cell is created under the child "Quest0".
        var go = SoulzFactory.Instance.CreateUIcellObject(transform.Find("Quest" + i), cell_name);
        go.SetActive(true);
        questCell0 = go.transform;

        m_cellRects.Add(questCell0.FindChild<RectTransform>("SelectedQuest"));

        //버튼 바운더리 수정
        m_RecentQuestBtnArea = questCell0.FindChild<UISoulzButton>("RecentQuest/btn_Area");
        // Each handler reads questDatas[0] when it is clicked, not when it is attached, so it
        // always acts on the quest shown at that time.
        m_RecentQuestBtnArea.onClick.AddListener(delegate() { OnClick_Small(0, questDatas[0]); });
        questCell0.FindChild<UISoulzButton>("SelectedQuest/btn_Area").onClick.AddListener(delegate() { OnClick_Big(0, questDatas[0]); });

        btn = questCell0.FindChild<UISoulzButton>("SelectedQuest/Buttons/RemoveQuest/btn_Area");
        btn.onClick.AddListener(delegate() { OnClick_Remove(0, questDatas[0]); });

        questCell0.FindChild<UISoulzButton>("SelectedQuest/Buttons/ClaimQuest/btn_Area").onClick.AddListener(delegate() { OnClick_Reward(0, questDatas[0]); });

        //버튼 바운더리 수정
        m_ClaimQuestBtnArea = questCell0.FindChild<UISoulzButton>("ClaimQuest/btn_Area");
        m_ClaimQuestBtnArea.onClick.AddListener(delegate() { OnClick_Reward(0, questDatas[0]); });

        //버튼 바운더리 수정
        m_gotoQuestBtnList = new UISoulzButton[1]
        {
            questCell0.FindChild<UISoulzButton>("SelectedQuest/Buttons/GotoQuest/btn_Area"),
        };

        // The index is copied on each pass so every closure keeps its own value rather than the
        // shared loop variable. The array holds one button, so this runs once.
        for (int j = 0; j < m_gotoQuestBtnList.Length; j++)
        {
            var index = j;
            m_gotoQuestBtnList[index].onClick.AddListener(delegate() { OnClick_Goto(index, questDatas[index]); });
        }

        remainTimes.Add(questCell0.FindChild<Text>("WaitingQuset/Time_text"));
        remainTimes.Add(questCell0.FindChild<Text>("SelectedQuest/Buttons/WaitingQuset/Time_text"));
    }

    void Awake()
    {
    }

    void Start()
    {
    }

    /// <summary>
    /// Only for the bottom panel: a press outside the expanded panel collapses it back to small.
    /// Presses are ignored while a tutorial is playing.
    /// </summary>
    void Update()
    {
        // 메인으로 돌아가면 클릭해서 닫을 수 있도록 해달라고 함.
        if (instanceType == INSTANE_TYPE.UIBottomPanel)
        {
            bool currentTutorialPlaying = TutorialManager.Instance != null && TutorialManager.Instance.IsPlaying();
            if (Util.GetPointDown() && !currentTutorialPlaying)
            {
                var pos = Util.GetPointPosition();

                if (states[0] == UI_Quest_STATE.big && !UIManager.Instance.PointInRect(m_cellRects[0], pos))
                {
                    SetQuestData(0, UI_Quest_STATE.small, questDatas[0]);
                }
            }
        }
    }


    /// <summary>
    /// Behaves like tapping the compact row: it toggles between small and big, and does nothing
    /// when no quest is loaded.
    /// </summary>
    public void ShowmRecentQuest()
    {
        OnClick_Small(0, questDatas[0]);
    }

    /// <summary>
    /// Shows whichever main quest the dictionary enumerator yields first, in the given state. With
    /// several main quests only that first one appears; an empty dictionary gives the waiting
    /// state.
    /// </summary>
    public void RefreshUI(UI_Quest_STATE default_state)
    {
        defaultState = default_state;

        Dictionary<int, QuestData> mainQuestDatas = SoulzData.GetMainQuest();

        var enumerator = mainQuestDatas.GetEnumerator();

        // 퀘스트목록 시 처음 순서 맞춤
        if (enumerator.MoveNext() == true)
        {
            SetQuestData(0, defaultState, enumerator.Current.Value);
        }
        else
        {
            SetQuestData(0, UI_Quest_STATE.waiting, null);

        }

        // 튜토리얼 버튼 다시그리기
        if (instanceType == INSTANE_TYPE.UIBottomPanel)
        {
            TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIQuestGrid, 0, m_RecentQuestBtnArea);
            TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIQuestGrid, 0, eTutBtnID_Arg2.Reward, m_ClaimQuestBtnArea);

            for(int i = 0; i < m_gotoQuestBtnList.Length; ++i)
                TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIQuestGrid, i, eTutBtnID_Arg2.GotoQuest, m_gotoQuestBtnList[i]);
        }
    }

    /// <summary>
    /// Any index other than 0 is ignored. State and data are stored before drawing, so Update and
    /// the click handlers see the new values. The small and big branches look up qd.tid with no
    /// null check and therefore need a quest; only waiting accepts null.
    /// </summary>
    public void SetQuestData(int index, UI_Quest_STATE qs, QuestData qd)
    {
        if (index < 0 || index > 0)
            return;

        states[index] = qs;

        Transform t = transform.Find("Quest" + index + "/" + cell_name + "(Clone)");

        questDatas[index] = qd;

        // isComplete returns false for null, so the waiting branch can reach this line safely.
        bool complate = isComplete(qd);

        if (qs == UI_Quest_STATE.small)
        {
            Quest q = Container<QuestManager, Quest, int>.map[qd.tid];

            // RecentQuest and Completed are tested for null before use; the other children are
            // assumed to exist.
            if (t.Find("RecentQuest") != null)
                t.Find("RecentQuest").gameObject.SetActive(true);

            t.Find("WaitingQuset").gameObject.SetActive(false);
            t.Find("SelectedQuest").gameObject.SetActive(false);

            string path = "RecentQuest";

            if (t.Find("Completed") != null)
                t.Find("Completed").gameObject.SetActive(complate);

            // A completed quest swaps RecentQuest for ClaimQuest, and path then selects which row
            // gets the title and gauge.
            t.Find("RecentQuest").gameObject.SetActive(!complate);
            t.Find("ClaimQuest").gameObject.SetActive(complate);

            if (complate)
                path = "ClaimQuest";

            if (t.Find(path) != null)
            {
                t.FindChild<Text>(path + "/Title_text").text = Container<StringTable.QuestManager, StringTable.Quest, int>.map[qd.tid].Name;
                if (complate == false)
                {
                    if (q.RequirementType == (int)QuestRequirementType.OneAbilityPower)
                    {
                        // The text shows cnt divided by RequirementRefValue, while the gauge uses
                        // raw cnt over RequirementTotal(). For example, cnt 300,
                        // RequirementRefValue 100, ShownRequirement 5 and total 500 give "3/5" and
                        // 0.6.
                        t.FindChild<Text>(path + "/Count_num").text = (qd.cnt / q.RequirementRefValue) + "/" + q.ShownRequirement;
                        t.FindChild<Slider>(path + "/GuageBar").value = qd.cnt / (float)q.RequirementTotal();
                    }
                    else if (q.RequirementType == (int)QuestRequirementType.WinningStreak)
                    {
                        // Progress here comes from the user's winning_streak, not qd.cnt, and the
                        // gauge divides by ShownRequirement: a streak of 2 out of 4 gives "2/4"
                        // and 0.5.
                        t.FindChild<Text>(path + "/Count_num").text = SoulzData.mainData.t_user.winning_streak + "/" + q.ShownRequirement;
                        t.FindChild<Slider>(path + "/GuageBar").value = SoulzData.mainData.t_user.winning_streak / (float)q.ShownRequirement;
                    }
                    else
                    {
                        // For example, cnt 3 with RequirementTotal() 10 gives a gauge of 0.3.
                        t.FindChild<Text>(path + "/Count_num").text = qd.cnt + "/" + q.ShownRequirement;
                        t.FindChild<Slider>(path + "/GuageBar").value = qd.cnt / (float)q.RequirementTotal();
                    }
                }
                else
                {
                    // Only the gauge is filled when the quest is complete; the count text is left
                    // unchanged.
                    t.FindChild<Slider>(path + "/GuageBar").value = 1;
                }
            }
        }
        else if (qs == UI_Quest_STATE.big)
        {
            Quest q = Container<QuestManager, Quest, int>.map[qd.tid];

            t.Find("WaitingQuset").gameObject.SetActive(false);
            t.Find("SelectedQuest").gameObject.SetActive(true);
            t.Find("ClaimQuest").gameObject.SetActive(false);
            // The Close icon is shown only when clicking the panel can collapse it, matching the
            // early return in OnClick_Big.
            t.FindChild<Transform>("SelectedQuest/Close_icon").gameObject.SetActive(defaultState != UI_Quest_STATE.big);

            if (t.Find("Completed") != null)
                t.Find("Completed").gameObject.SetActive(complate);

            t.FindChild<Text>("SelectedQuest/Title_text").text = Container<StringTable.QuestManager, StringTable.Quest, int>.map[qd.tid].Name;

            if (q.RequirementType == (int)QuestRequirementType.OneAbilityPower)
            {
                t.FindChild<Text>("SelectedQuest/RecentQuest/Count_num").text = (qd.cnt / q.RequirementRefValue) + "/" + q.ShownRequirement;
                t.FindChild<Slider>("SelectedQuest/RecentQuest/GuageBar").value = qd.cnt / (float)q.RequirementTotal();
            }
            else if (q.RequirementType == (int)QuestRequirementType.WinningStreak)
            {
                t.FindChild<Text>("SelectedQuest/RecentQuest/Count_num").text = SoulzData.mainData.t_user.winning_streak + "/" + q.ShownRequirement;
                t.FindChild<Slider>("SelectedQuest/RecentQuest/GuageBar").value = SoulzData.mainData.t_user.winning_streak / (float)q.ShownRequirement;
            }
            else
            {
                t.FindChild<Text>("SelectedQuest/RecentQuest/Count_num").text = qd.cnt + "/" + q.ShownRequirement;
                t.FindChild<Slider>("SelectedQuest/RecentQuest/GuageBar").value = qd.cnt / (float)q.RequirementTotal();
            }

            t.FindChild<Text>("SelectedQuest/Des_text").text = Container<StringTable.QuestManager, StringTable.Quest, int>.map[qd.tid].Detail;

            // A daily_quest_count of 0 shows the countdown. Otherwise the panel shows
            // "count/MissionGetMax", taken from the InitData entry with key 1.
            if (SoulzData.mainData.t_user.daily_quest_count == 0)
            {
                t.Find("SelectedQuest/Buttons/WaitingQuset").gameObject.SetActive(true);
                if (t.Find("SelectedQuest/Buttons/LeftQuest") != null)
                    t.Find("SelectedQuest/Buttons/LeftQuest").gameObject.SetActive(false);
            }
            else
            {
                t.Find("SelectedQuest/Buttons/WaitingQuset").gameObject.SetActive(false);
                if (t.Find("SelectedQuest/Buttons/LeftQuest") != null)
                {
                    t.Find("SelectedQuest/Buttons/LeftQuest").gameObject.SetActive(true);
                    t.FindChild<Text>("SelectedQuest/Buttons/LeftQuest/Time_text").text = SoulzData.mainData.t_user.daily_quest_count + "/" + Container<InitDataManager, InitData, int>.map[1].MissionGetMax;
                }
            }

            t.Find("SelectedQuest/RecentQuest").gameObject.SetActive(!complate);
            t.Find("SelectedQuest/CompletedQuest").gameObject.SetActive(complate);

            if (complate)
                t.FindChild<Slider>("SelectedQuest/CompletedQuest/GuageBar").value = 1;

            Transform root = t.Find("SelectedQuest/QuestAwards/Cell_root");
            // Award cells are cleared on every redraw so repeated calls do not stack items.
            UIBase.RemoveChildren(root);
            // The item award cell is made only for a positive AwardItemID, and the experience cell
            // only for a positive ExpGet.
            if (q.AwardItemID > 0)
            {
                ItemData itemData = new ItemData();
                itemData.tid = q.AwardItemID;
                itemData.cnt = q.AwardAmount;
                //잠금상자
                UIAwardItem_N cell = SoulzFactory.Instance.CreateUIAwardItem_N(root, itemData.tid);
                cell.SetData(itemData);
                cell.gameObject.SetActive(true);
            }

            if (q.ExpGet > 0)
            {
                UIAwardItem_N cell1 = SoulzFactory.Instance.CreateUIAwardItem_N(root, (int)MasterItemID.CasualPassExp);
                if (cell1 != null)
                {
                    ItemData itemData = new ItemData();
                    itemData.tid = (int)MasterItemID.CasualPassExp;
                    itemData.cnt = q.ExpGet;
                    cell1.SetData(itemData);
                }
            }
            
            // A completed quest offers only Claim; an unfinished one offers Goto and Remove.
            if (complate)
            {
                t.Find("SelectedQuest/Buttons/RemoveQuest").gameObject.SetActive(false);
                t.Find("SelectedQuest/Buttons/ClaimQuest").gameObject.SetActive(true);
                t.Find("SelectedQuest/Buttons/GotoQuest").gameObject.SetActive(false);
            }
            else
            {
                t.Find("SelectedQuest/Buttons/ClaimQuest").gameObject.SetActive(false);
                t.Find("SelectedQuest/Buttons/GotoQuest").gameObject.SetActive(true);
                t.Find("SelectedQuest/Buttons/RemoveQuest").gameObject.SetActive(true);
            }
        }
        else if (qs == UI_Quest_STATE.waiting)
        {
            // qd may be null here; everything is hidden except the WaitingQuset countdown.
            if (t.Find("RecentQuest") != null)
                t.Find("RecentQuest").gameObject.SetActive(false);

            t.Find("WaitingQuset").gameObject.SetActive(true);
            t.Find("SelectedQuest").gameObject.SetActive(false);
            t.Find("ClaimQuest").gameObject.SetActive(false);


            if (t.Find("Completed") != null)
                t.Find("Completed").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each tick formats the seconds once per label and writes the same string into every countdown
    /// text.
    /// </summary>
    private void OnRemainTimer_Changed(double remain_total_seconds)
    {
        foreach (var text in remainTimes)
        {
            text.text = Util.ConvertSecondTimeToString(remain_total_seconds);
        }
    }

    void OnRemainTimer_Complete()
    {
        // Later completions are ignored once the flag is set.
        if (resetQuestReq == false)
        {
            resetQuestReq = true;
            // The reset request (Net.ResetQuestReq) runs by method name after one second.
            Net.Instance.Invoke("ResetQuestReq", 1f);
        }
    }

    /// <summary>
    /// A quest is complete once cnt reaches RequirementTotal(): with a total of 10, a cnt of 10
    /// gives true and 9 gives false. Null gives false.
    /// </summary>
    public static bool isComplete(QuestData qd)
    {
        if (qd == null)
            return false;

        Quest q = Container<QuestManager, Quest, int>.map[qd.tid];

        return q.RequirementTotal() <= qd.cnt;
    }

    /// <summary>
    /// The loop collapses the other expanded slots, but with one slot it runs only for i = 0, which
    /// it skips. So the call just toggles slot index between small and big.
    /// </summary>
    void OnClick_Small(int index, QuestData qd)
    {
        if (qd == null)
            return;

        for (int i = 0; i < 1; ++i)
        {
            if (i == index)
                continue;

            if (states[i] == UI_Quest_STATE.big)
                SetQuestData(i, UI_Quest_STATE.small, questDatas[i]);
        }

        if (states[index] != UI_Quest_STATE.big)
            SetQuestData(index, UI_Quest_STATE.big, qd);
        else
            SetQuestData(index, UI_Quest_STATE.small, qd);
    }

    /// <summary>
    /// Collapses the expanded panel to small, unless RefreshUI set the default state to big.
    /// </summary>
    void OnClick_Big(int index, QuestData qd)
    {
        if (qd == null)
            return;

        if (defaultState == UI_Quest_STATE.big)
            return;

        SetQuestData(index, UI_Quest_STATE.small, qd);
    }

    /// <summary>
    /// The cell is not changed locally; RefreshQuestUI redraws it after the server callback.
    /// </summary>
    void OnClick_Remove(int index, QuestData qd)
    {
        if (qd == null)
            return;

		Net.Instance.RemoveQuestReq(qd.tid, delegate()
        {
			UIManager.Instance.RefreshQuestUI();
		});
        return;
    }

    /// <summary>
    /// The CurrentMission notification is removed before the redraw, and both happen only in the
    /// server callback.
    /// </summary>
    void OnClick_Reward(int index, QuestData qd)
    {
        if (qd == null)
            return;

        Net.Instance.RewardQuestReq(qd.tid, delegate()
        {
            // 대시보드 버튼 연출 안뜰시 보완.
            NotifyManager.Instance.RemoveNotify(eNotifyType.CurrentMission);
            UIManager.Instance.RefreshQuestUI();
        });
    }

    /// <summary>
    /// A QuestShotCut of 0 means the quest has no shortcut and the click does nothing. Any other
    /// value hides the quest panel and opens that value cast to LobbyMenu.
    /// </summary>
    void OnClick_Goto(int index, QuestData qd)
    {
        if (qd == null)
            return;

        Quest q = Container<QuestManager, Quest, int>.map[qd.tid];

        if (q.QuestShotCut != 0)
        {
            UIManager.Instance.HideUI_N<UIQuestPanel>();
            LobbyController.Instance.Shortcut((LobbyMenu)q.QuestShotCut);
        }

    }
}
