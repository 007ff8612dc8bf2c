/*
 * Shows one craft slot of the craft panel. InitOnce is called once per slot by the panel: it
 * caches the five state subtrees and their texts, and wires each subtree's button to report its
 * own click ID back to the panel. SetData then runs on every panel refresh. It creates the lobby
 * hammer if it does not exist yet, registers the Ready button with the tutorial manager again,
 * stores the new state and redraws through UpdateUI. While the slot is crafting, a
 * RemainTimeListener updates the countdown and the stone price on each change, and switches the
 * slot to its completed view when time runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICraftPanel_Slot : MonoBehaviour
{
    /// <summary>
    /// Last state given to SetData; UpdateUI and the timer completion callback read only this
    /// field.
    /// </summary>
    protected eCraftState m_CraftState;
    protected eCraftSlotType m_CraftType;

    /// <summary>
    /// Set in InitOnce and called by OnClick_Bar without a null check, so InitOnce must run before
    /// any button can be clicked.
    /// </summary>
    protected OnClick_Delegate m_OnClick_Handler;
    public delegate void OnClick_Delegate(UICraftPanel_Slot _craft_bar, UICraftPanel_new.eCraftBarClickID _click_id);

    /// <summary>
    /// UpdateUI hides all five subtrees first and then enables at most one of them for the current
    /// state; the timer completion callback later swaps During for Completed.
    /// </summary>
    private GameObject m_Completed;
    private GameObject m_During;

    private GameObject m_Locked;
    private GameObject m_OpenSlot;
    private GameObject m_Ready;

    private Text m_RemainTime;
    private Text m_RemainTime_2_Stone_Price;

    private Text m_LockedMsg;

    private Text m_During_Title;
    private Text m_During_Status;

    /// <summary>
    /// InitOnce overwrites this with a component it adds to the slot. UpdateUI enables it only in
    /// the Crafting state and initialises it again on every refresh.
    /// </summary>
    [SerializeField]
    private RemainTimeListener m_RemainTimeListener;

    /// <summary>
    /// SetData creates this under the scene root rather than under the slot, so ExplicitDestroy has
    /// to remove it separately.
    /// </summary>
    [SerializeField]
    private GameObject m_HammerObject;
    private UISoulzButton m_btnReady;

    /// <summary>
    /// The Find results are dereferenced directly, so the cell prefab must contain the Completed,
    /// DuringCrafting, Locked, OpenSlot and Ready children or this call throws.
    /// </summary>
    public void InitOnce(eCraftSlotType _craft_type, OnClick_Delegate _OnClick_Handler)
    {
        m_CraftType = _craft_type;
        m_OnClick_Handler = _OnClick_Handler;

        m_Completed = transform.Find("Completed").gameObject;
        m_During = transform.Find("DuringCrafting").gameObject;
        m_Locked = transform.Find("Locked").gameObject;
        m_OpenSlot = transform.Find("OpenSlot").gameObject;
        m_Ready = transform.Find("Ready").gameObject;

        // The countdown starts blank until the listener's first change callback fills it in.
        m_RemainTime = transform.FindChild<Text>("DuringCrafting/LeftTime_text");
        m_RemainTime.text = string.Empty;
        m_RemainTimeListener = gameObject.AddComponent<RemainTimeListener>();

        m_RemainTime_2_Stone_Price = transform.FindChild<Text>("DuringCrafting/Price_num");
        m_RemainTime_2_Stone_Price.text = string.Empty;

        m_LockedMsg = transform.FindChild<Text>("Locked/Text");
        // Localization is switched off on this text because UpdateUI writes the formatted message
        // from GetSlotLockedMsg into it.
        m_LockedMsg.GetComponent<UITextLocalize>().enabled = false;
        m_LockedMsg.text = string.Empty;

        m_During_Title = transform.FindChild<Text>("DuringCrafting/Title_text");

        {
            // The Ready button is kept in a field because SetData passes it to the tutorial
            // manager on every refresh.
            m_btnReady = transform.FindChild<UISoulzButton>("Ready/btnArea");
            // Each subtree's button sends a different click ID. The panel decides what a click
            // means from that ID together with this slot's type.
            m_btnReady.onClick.AddListener(() =>
                {
                    OnClick_Bar(UICraftPanel_new.eCraftBarClickID.Ready);
                });

            transform.FindChild<UISoulzButton>("Completed/btnCompleted").onClick.AddListener(() =>
                {
                    OnClick_Bar(UICraftPanel_new.eCraftBarClickID.Completed);
                });

            transform.FindChild<UISoulzButton>("Locked/btnCompleted").onClick.AddListener(() =>
                {
                    OnClick_Bar(UICraftPanel_new.eCraftBarClickID.Locked);
                });

            transform.FindChild<UISoulzButton>("OpenSlot/btnArea").onClick.AddListener(() =>
                {
                    OnClick_Bar(UICraftPanel_new.eCraftBarClickID.OpenSlot);
                });

            transform.FindChild<UISoulzButton>("DuringCrafting/btnDuringTraining").onClick.AddListener(() =>
                {
                    OnClick_Bar(UICraftPanel_new.eCraftBarClickID.DuringCrafting);
                });
        }


        m_During_Status = transform.FindChild<Text>("DuringCrafting/Status_Text");
        m_During_Status.text = string.Empty;
    }

    /// <summary>
    /// The panel calls this on every refresh and after a slot opens, so the hammer and tutorial
    /// steps below run many times and either check first or reset themselves.
    /// </summary>
    public void SetData(eCraftState _craft_state)
    {
        // Hammer 
        if (m_HammerObject == null)
        {
            // The slot type's integer value chooses the hammer. If creation returns null the slot
            // works without a hammer, because every later use checks for null.
            m_HammerObject = SoulzFactory.Instance.CreateLobbyCraftHammer(SoulzMain.Instance.GetSceneRoot(), (int)m_CraftType);
            if (m_HammerObject != null)
            {
                m_HammerObject.AddComponent<LobbyAnimationActavitor>();
            }
        }

        LobbyAnimationActavitor hammer_lba = null;
        if (m_HammerObject != null)
        {
            hammer_lba = m_HammerObject.GetComponent<LobbyAnimationActavitor>();
        }
        if(hammer_lba != null)
            hammer_lba.Init(35);

        {
            // Tutorial index 0, 1 or 2 follows FreeTreasure, Extraction and Crafting; any other
            // slot type registers nothing.
            if (m_CraftType == eCraftSlotType.FreeTreasure)
                TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UICraftPanel_Slot, 0, eTutBtnID_Arg2.Ready, m_btnReady);
            else if (m_CraftType == eCraftSlotType.Extraction)
                TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UICraftPanel_Slot, 1, eTutBtnID_Arg2.Ready, m_btnReady);
            else if (m_CraftType == eCraftSlotType.Crafting)
                TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UICraftPanel_Slot, 2, eTutBtnID_Arg2.Ready, m_btnReady);
        }

        // The state is stored before UpdateUI because UpdateUI reads only the field.
        m_CraftState = _craft_state;

        UpdateUI();
    }

    /// <summary>
    /// Locked shows OpenSlot when CanCraftOpen allows it and the grade message otherwise. Empty
    /// shows Ready. Crafting shows DuringCrafting with a title and status for the slot type. The
    /// hammer is visible only while crafting, and any other state leaves all five subtrees hidden.
    /// </summary>
    private void UpdateUI()
    {
        m_Completed.SetActive(false);
        m_During.SetActive(false);
        m_Locked.SetActive(false);
        m_OpenSlot.SetActive(false);
        m_Ready.SetActive(false);


        if (m_CraftState == eCraftState.Locked)
        {
            // The listener's enabled flag doubles as the signal for the countdown refresh at the
            // end of this method.
            m_RemainTimeListener.enabled = false;

            if (UICraftPanel_new.CanCraftOpen(m_CraftType) == true)
            {
                m_OpenSlot.SetActive(true);
            }
            else
            {
                m_Locked.SetActive(true);
                m_LockedMsg.text = GetSlotLockedMsg();
            }

            if (m_HammerObject != null)
                m_HammerObject.SetActive(false);
        }
        else if (m_CraftState == eCraftState.Empty)
        {
            m_RemainTimeListener.enabled = false;

            m_Ready.SetActive(true);

            if (m_HammerObject != null)
                m_HammerObject.SetActive(false);
        }
        else if (m_CraftState == eCraftState.Crafting)
        {
            m_RemainTimeListener.enabled = true;

            m_During.SetActive(true);
            switch (this.m_CraftType)
            {
                case eCraftSlotType.FreeTreasure: m_During_Title.text = TableUtil.GetString(1100003008); break;
                case eCraftSlotType.Extraction: m_During_Title.text = TableUtil.GetString(1100003009); break;
                case eCraftSlotType.Crafting:
                    {
                        // For the Crafting slot the title is the name of the item being crafted.
                        // If the item table has no row for it, the previous title text stays.
                        int itemTid = SoulzData.GetCraftItemTid(this.m_CraftType);
                        var data = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(itemTid);
                        if (data != null)
                        {
                            m_During_Title.text = TableLocalize.Text_Name(data);
                        }
                    }
                    break;
            }

            switch (this.m_CraftType)
            {
                case eCraftSlotType.FreeTreasure:
                // FreeTreasure and Crafting share one status string; Extraction shows an empty
                // status.
                case eCraftSlotType.Crafting: m_During_Status.text = TableUtil.GetString(1100003005); break;
                case eCraftSlotType.Extraction: m_During_Status.text = string.Empty; break;
            }

            if (m_HammerObject != null)
                m_HammerObject.SetActive(true);
        }


        //NOTE: Always Refresh RemainSeconds
        if (m_RemainTimeListener.enabled == true)
        {
            // The listener is initialised again on every refresh, so the countdown follows the
            // seconds currently held in SoulzData even if it was already running.
            int remainSeconds = SoulzData.GetCraftEndTime(this.m_CraftType);
            m_RemainTimeListener.Init(OnRemainTimer_Changed, OnRemainTimer_Complete, remainSeconds);
        }
    }

    private void OnRemainTimer_Changed(double remain_total_seconds)
    {
        // Both texts come from the same remaining seconds on each tick: the formatted time, and
        // the stone cost of skipping that time.
        m_RemainTime.text = Util.ConvertSecondTimeToString(remain_total_seconds);
        m_RemainTime_2_Stone_Price.text = GameUtil.SoulTimeSecond_To_SoulStone(remain_total_seconds).ToString();
    }

    private void OnRemainTimer_Complete()
    {
        // Only a slot still in the Crafting state switches to the Completed view. m_CraftState
        // itself is not changed here, so the next SetData decides the stored state.
        if (m_CraftState == eCraftState.Crafting)
        {
            m_During.SetActive(false);
            m_Completed.SetActive(true);
        }
    }

    /// <summary>
    /// The panel reads the live remaining time from this listener when it prices an early finish.
    /// </summary>
    public RemainTimeListener GetRemainTimeListener()
    {
        return m_RemainTimeListener;
    }

    public eCraftState GetCraftState()
    {
        return m_CraftState;
    }

    public eCraftSlotType GetCraftType()
    {
        return m_CraftType;
    }

    void OnClick_Bar(UICraftPanel_new.eCraftBarClickID _click_id)
    {
        // Passes this slot so the panel can read its type and later refresh it.
        m_OnClick_Handler(this, _click_id);
    }


    /// <summary>
    /// Looks up the grade table row keyed by the slot type's integer value and formats its
    /// TableOpenGrade into the locked message. With no row it returns an empty string.
    /// </summary>
    string GetSlotLockedMsg()
    {
        int t_grade_index = (int)m_CraftType;
        var t_data = TBL.Container<TBL.DataTable.GradeManager, TBL.DataTable.Grade, int>.GetData(t_grade_index);
        if (t_data == null)
        {
            return string.Empty;
        }

        string msg = Util.Format(TableUtil.GetString(1100003122), t_data.TableOpenGrade);
        return msg;
    }

    /// <summary>
    /// The hammer lives outside this slot's hierarchy, so it is destroyed here; the panel calls
    /// this from its own ExplicitDestroy.
    /// </summary>
    public void ExplicitDestroy()
    {
        if (m_HammerObject != null)
            Util.DestoryGameObject(m_HammerObject);
    }
}
