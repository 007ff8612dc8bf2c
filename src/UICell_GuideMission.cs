/*
 * Shows one guide quest row with its name, description, icon, reward and progress, and a layout
 * chosen by the quest's state. InitOnce caches child references and builds a map from each state
 * to the GameObjects it turns on. SetData calls InitOnce first, then hides every mapped object and
 * turns on only the current state's set. The state comes from the static GuideQuestState, which
 * reads the player's quest records. A click hands the current state and quest row to the callback
 * given in SetData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Net;
using TBL;
using TBL.DataTable;
using ContianerSkillAndItem = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>;

public class UICell_GuideMission : MonoBehaviour 
{
    /// <summary>
    /// None has no entry in the layout map, so a None state leaves every mapped object hidden.
    /// </summary>
    public enum eState
    {
        None,
        Locked,
        Goto,
        Claim,
        Complete
    }
    bool m_inited;
    [SerializeField] TBL.DataTable.Quest m_tbl;
    [SerializeField] eState m_state;

    Action<eState, TBL.DataTable.Quest> m_OnClick_Event;
    Text m_questName;
    Text m_questDesc;
    Image m_questIcon;
    Text m_rewardItem_Name;
    Text m_rewardItem_Count;
    Image m_rewardItem_Icon;
    GameObject m_linkerIcon;
    Text m_progressCount;

    public void InitOnce()
    {
        if (m_inited) return;

        // The m_inited guard keeps this listener from being added again when SetData runs more
        // than once.
        transform.FindChild<UISoulzButton>("btn_Area").onClick.AddListener(OnClick_Event);

        m_questName = transform.FindChild<Text>("Title_text");
        m_questDesc = transform.FindChild<Text>("Desc_text");
        m_questIcon = transform.FindChild<Image>("Content/Content_icon");
        m_rewardItem_Name = transform.FindChild<Text>("Reward_text");
        m_rewardItem_Count = transform.FindChild<Text>("Reward_num");
        m_rewardItem_Icon = transform.FindChild<Image>("Reward_icon");

        // Normal_BG goes into both the Locked and Goto lists. Hiding every list before showing the
        // current one keeps the shared object right whichever state came before.
        GameObject commonBg = transform.Find("Normal_BG").gameObject;

        m_layoutList.Add(eState.Locked, new List<GameObject>());
        m_layoutList[eState.Locked].Add(transform.Find("Locked").gameObject);
        m_layoutList[eState.Locked].Add(commonBg);

        m_layoutList.Add(eState.Goto, new List<GameObject>());
        m_layoutList[eState.Goto].Add(transform.Find("Goto").gameObject);
        m_layoutList[eState.Goto].Add(commonBg);

        m_layoutList.Add(eState.Claim, new List<GameObject>());
        m_layoutList[eState.Claim].Add(transform.Find("Claim").gameObject);
        m_layoutList[eState.Claim].Add(transform.Find("Claim_BG").gameObject);

        // The Complete layout has no background object of its own.
        m_layoutList.Add(eState.Complete, new List<GameObject>());
        m_layoutList[eState.Complete].Add(transform.Find("Completed").gameObject);

        m_linkerIcon = transform.Find("Tri_icon").gameObject;
        m_progressCount = transform.FindChild<Text>("Current_num");
        m_inited = true;
    }

    /// <summary>
    /// InitOnce fills this map with Dictionary.Add, which throws on a repeated key, so the map must
    /// only be built once.
    /// </summary>
    private Dictionary<eState, List<GameObject>> m_layoutList = new Dictionary<eState, List<GameObject>>();
    public void SetData(
        TBL.DataTable.Quest _tblQuestCurr,
        bool _activeLinkerIcon,
        Action<eState, TBL.DataTable.Quest> _OnClick_Event
        )
    {
        InitOnce();
        m_tbl = _tblQuestCurr;
        m_OnClick_Event = _OnClick_Event;

        m_questName.text = TableLocalize.Text_Name(m_tbl);
        m_questDesc.text = TableLocalize.Text_Detail(m_tbl);        
        m_questIcon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.General_Icon, m_tbl.Icon);

        //보상셋팅하기.
        SkillAndItem item = ContianerSkillAndItem.GetData(m_tbl.AwardItemID);
        m_rewardItem_Name.text = TableLocalize.Text_Name(item);
        m_rewardItem_Count.text = m_tbl.AwardAmount.ToString();
        m_rewardItem_Icon.transform.Find("Soul_icon").gameObject.SetActive(item.SectionType == 7);
        m_rewardItem_Icon.sprite = UIItemBase_N.GetItemSprite(item);

        // Hides every mapped object first, so nothing from the previous state stays on when the
        // cell is reused.
        foreach (var it in m_layoutList)
        { 
            it.Value.ForEach(i => 
            { 
                i.SetActive(false); 
            }); 
        }

        int progress;
        m_state = GuideQuestState(m_tbl, out progress);
        if (m_layoutList.ContainsKey(m_state))
        {
            m_layoutList[m_state].ForEach(it =>
            {
                it.SetActive(true);
            });
        }

        // Locked and Complete show no progress text. Other states show the record's count over the
        // requirement total, e.g. 3/10.
        if (m_state == eState.Locked || m_state == eState.Complete)
        {
            m_progressCount.text = string.Empty;
        }
        else
        {
            m_progressCount.text = Util.Format("{0}/{1}", progress, m_tbl.RequirementTotal());
        }

        m_linkerIcon.SetActive(_activeLinkerIcon);
    }
	void OnClick_Event()
    {
        if (m_OnClick_Event != null)
            m_OnClick_Event(m_state, m_tbl);
    }

    /// <summary>
    /// For callers that need only the state and not the progress count.
    /// </summary>
    public static eState GuideQuestState (TBL.DataTable.Quest _tbl)
    {
        int progress = 0;
        return GuideQuestState(_tbl, out progress);
    }
    /// <summary>
    /// The order of checks decides the result. No quest record gives Complete. A locked menu with
    /// no progress gives Locked. A claimed reward gives Complete. A finished but unclaimed quest
    /// gives Claim. Anything else gives Goto. For example, a record with a count of 0 under a
    /// locked menu is Locked, while the same record with a count of 2 skips the lock and goes on to
    /// the reward checks.
    /// </summary>
    public static eState GuideQuestState (TBL.DataTable.Quest _tbl, out int _progressCurr)
    {
        eState state = eState.None;
        // The quest's shortcut value is read as the menu whose lock state is checked.
        eTitleMenuID menuId = (eTitleMenuID)_tbl.QuestShotCut;
        _progressCurr = 0;
        QuestData queData = SoulzData.FindQuest(_tbl.ID);
        if (queData != null)
        {
            _progressCurr = queData.cnt;
        }

        // A quest with no record on the player counts as Complete, not as missing.
        if (SoulzData.FindQuest(_tbl.ID) == null)
        {
            state = eState.Complete;
        }
        else if (ContentsManager.Instance.IsLocked(menuId) && _progressCurr <= 0)
        {
            state = eState.Locked;
        }
        else if (SoulzData.IsCompleteQuestReward(_tbl.ID))
        {
            state = eState.Complete;
        }
        else if (SoulzData.completeQuest(_tbl.ID))
        {
            state = eState.Claim;
        }
        else
        {
            state = eState.Goto;
        }
        
        

        return state;
    }
}
